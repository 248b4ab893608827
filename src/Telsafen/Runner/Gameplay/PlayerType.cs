namespace Telsafen.Runner.Gameplay {
    /// <summary>
    /// Who drives a lane: this device's player, another player over the network, or a bot that
    /// this device runs.
    /// </summary>
    public enum PlayerType {
        Me,
        Network,
        Bot
    }
}
