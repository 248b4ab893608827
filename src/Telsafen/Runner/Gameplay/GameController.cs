/*
 * Runs the Game scene. Start builds the roads and the pool of free lanes; InitPlayerVisuals spawns
 * a runner for each joined player, InitBots fills the lanes that are left, and StartGameIn plays a
 * three-second countdown before the runners move. Callers number lanes 1 to 4, but the code uses 0
 * to 3 internally. When a runner crashes or finishes, its time is written to the room as a lane
 * property, and UpdateLeaders turns those times into the game-over ranking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Telsafen.Runner.Map;
using Telsafen.Runner.Player;
using Telsafen.Runner.Storage;
using Telsafen.Runner.Ui;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace Telsafen.Runner.Gameplay {
    public class GameController : MonoBehaviour {
        /// <summary>
        /// Assigned in Start and cleared by LobbyController.OnEnable.
        /// </summary>
        public static GameController Instance { get; set; }

        [SerializeField] MapGenerator map;

        [SerializeField] private Camera gameCamera;

        [SerializeField] private GameObject playerObject;

        public GameObject[] PlayerModels {
            get { return playerModels; }
            set { playerModels = value; }
        }

        [SerializeField] private GameObject[] playerModels;

        public Vector3[] StartPositions {
            get { return startPositions; }
            set { startPositions = value; }
        }

        [SerializeField] private Vector3[] startPositions;

        [SerializeField] private VoiceInput voiceControls;

        [SerializeField] private PregameUI preGameUI;
        [SerializeField] private UiBehaviour ingameUi;
        [SerializeField] private GameOverUI gameoverUi;
        /// <summary>
        /// Holds the 1-based lanes not yet given a runner; playerObjectsByLane is keyed by the
        /// 0-based lane.
        /// </summary>
        private List<int> unoccupiedLanes;
        private Dictionary<int, PlayerController> playerObjectsByLane;

        public bool IsRunning { get; private set; }

        public GameOverUI GameoverUi {
            get { return gameoverUi; }
            set { gameoverUi = value; }
        }

        /// <summary>
        /// Both lane collections are created here, so InitPlayerVisuals and InitBots depend on
        /// Start having run.
        /// </summary>
        void Start() {
            SetUiMode(UiMode.preGame);
            IsRunning = false;
            map.RoadsGenerator();
            unoccupiedLanes = new List<int>(4) {1, 2, 3, 4};
            Instance = this;
            playerObjectsByLane = new Dictionary<int, PlayerController>();
        }

        private void SetUiMode(UiMode mode) {
            preGameUI.gameObject.SetActive(mode == UiMode.preGame);
            ingameUi.gameObject.SetActive(mode == UiMode.game);
            GameoverUi.gameObject.SetActive(mode == UiMode.postgame);
        }

        public void StartGameIn(double time) {
            StartCoroutine(StartCountdown());
        }

        /// <summary>
        /// lane is 1-based: lane 3 uses index 2 of startPositions and is removed from the free pool
        /// so that InitBots skips it. A second position with the same x and y and a z of 100 is
        /// also passed to Init.
        /// </summary>
        public void InitPlayerVisuals(int lane, PlayerType type, int skinId, PlayerSynchronizer playerSynchronizer, string nickname) {
            int playerLane = lane - 1; //lanes are 0-3 in code
            unoccupiedLanes.Remove(lane);
            Debug.Log("lane " + playerLane);

            var playerGO = Instantiate(playerObject, startPositions[playerLane],
                Quaternion.identity);

            var startPos = new Vector3(startPositions[playerLane].x, startPositions[playerLane].y, 100);

            var player = playerGO.GetComponent<PlayerController>();

            // Picks the input that feeds the synchronizer: voice for the local player, a
            // BotControls coroutine hosted on this object for bots, and nothing for remote
            // players.
            switch (type) {
                case PlayerType.Me:
                    playerSynchronizer.InitSource(voiceControls);
                    break;
                case PlayerType.Network:
                    break;
                case PlayerType.Bot:
                    var bc = new BotControls(player);
                    StartCoroutine(bc.BotCoroutine());
                    playerSynchronizer.InitSource(bc);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }

            var isMe = type == PlayerType.Me;
            player.Init(playerLane, skinId, startPositions[playerLane], startPos, playerSynchronizer, isMe,
                gameCamera, nickname);
            if (isMe) {
                ingameUi.Observed = player;
            }

            playerObjectsByLane[playerLane] = player;
        }

        /// <summary>
        /// Iterates over a copy, so the free-lane list can change during the loop; each bot gets a
        /// skin from 0 to 5 and a name built from its lane.
        /// </summary>
        public void InitBots() {
            var unocc = unoccupiedLanes.ToArray();
            foreach (var i in unocc) {
                PlayerSynchronizer.InitNetworkInstance(i, UnityEngine.Random.Range(0, 6), GetBotName(i));
            }
        }

        private string GetBotName(int lane) {
            return "BOT " + lane;
        }

        /// <summary>
        /// Shows 3, 2 and 1 a second apart, starts every runner's run animation, shows 0, sets
        /// IsRunning, and hides the timer one second later.
        /// </summary>
        private IEnumerator StartCountdown() {
            SetUiMode(UiMode.game);

            int i = 3;
            while (i > 0) {
                Debug.Log("PLAY : " + i);
                ingameUi.Showtimer(i);
                yield return new WaitForSeconds(1);
                --i;
            }

            Debug.Log("START!");
            foreach (var p in playerObjectsByLane) {
                p.Value.SetRunAnim();
            }

            ingameUi.Showtimer(0);

            IsRunning = true;
            yield return new WaitForSeconds(1);
            ingameUi.HideTimer();
        }

        /// <summary>
        /// Waits until all four lanes have runners. A lane with LoseTime counts as a loser even if
        /// it also has WinTime. Winners fill places from the top by earliest time, and losers fill
        /// from the bottom with the earliest crash last. For example, winners A at 10 and B at 12
        /// plus one loser C give A, B, empty, C, and the empty slot shows as "???".
        /// </summary>
        public void UpdateLeaders() {
            if (playerObjectsByLane.Count < 4) {
                return;
            }

            PlayerController[] leaders = new PlayerController[4];
            List<PlayerController> winners = new List<PlayerController>(4);
            List<PlayerController> losers = new List<PlayerController>(4);
            for (int i = 0; i < 4; i++) {
                PlayerController player = playerObjectsByLane[i];

                if (LaneProperty.HasLaneProperty("LoseTime", i)) {
                    // The cast needs a double, which is what CollidedObstacle and FinishedRace
                    // store from PhotonNetwork.time.
                    player.Endtime = (double) LaneProperty.GetLaneProperty("LoseTime", i);
                    losers.Add(player);
                } else if (LaneProperty.HasLaneProperty("WinTime", i)) {
                    player.Endtime = (double) LaneProperty.GetLaneProperty("WinTime", i);
                    winners.Add(player);
                }
            }

            winners = winners.OrderBy(p => p.Endtime).ToList();
            losers = losers.OrderBy(p => p.Endtime).ToList();
            for (int i = 0; i < Mathf.Min(4, winners.Count); i++) {
                leaders[i] = winners[i];
            }

            for (int i = 0; i < Mathf.Min(4, losers.Count); i++) {
                leaders[3 - i] = losers[i];
            }

            GameoverUi.DisplayLeaders(leaders);
        }


        /// <summary>
        /// playerId is the 0-based lane. For the viewed player, the game-over panel appears after
        /// one second. The lose time is written only where the runner is local, and the write comes
        /// back through the room-property callback to UpdateLeaders.
        /// </summary>
        public void CollidedObstacle(int playerId) {
            PlayerController pc = playerObjectsByLane[playerId];
            if (pc.IsYou) {
                StartCoroutine(WaintToShowingOverPanel(1f));
                GameoverUi.SetCoins(localcoins);
            }
            if (pc.IsLocal) {
                LaneProperty.SetLaneProperty("LoseTime", playerId, PhotonNetwork.time);
            }
        }

        /// <summary>
        /// Same as CollidedObstacle, but it waits three seconds and records WinTime.
        /// </summary>
        public void FinishedRace(int playerId) {
            PlayerController pc = playerObjectsByLane[playerId];
            if (pc.IsYou) {
                StartCoroutine(WaintToShowingOverPanel(3f));
                GameoverUi.SetCoins(localcoins);
            }
            if (pc.IsLocal) {
                LaneProperty.SetLaneProperty("WinTime", playerId, PhotonNetwork.time);
            }

        }

        IEnumerator WaintToShowingOverPanel(float waitTime) {
            yield return new WaitForSeconds(waitTime);
            SetUiMode(UiMode.postgame);
        }

        /// <summary>
        /// Collected through AddCoins and passed to the game-over panel as the race coins.
        /// </summary>
        int localcoins = 0;


        public void AddCoins(int i) {
            localcoins += i;
        }

        public enum UiMode {
            preGame,
            game,
            postgame
        }
    }
}
