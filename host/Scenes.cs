// The game's two scenes and its prefabs, built in code where the Unity editor would load them from
// its scene and prefab files. Names, prices and models are placeholders (the art is blank); what
// the code reads is set as the scenes would set it.
using System;
using System.Linq;
using System.Reflection;
using Telsafen.Runner.Gameplay;
using Telsafen.Runner.Map;
using Telsafen.Runner.Player;
using Telsafen.Runner.Ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    static readonly string[] CharacterNames = { "Runner", "Sprinter", "Jumper", "Shouter", "Dasher", "Champion" };
    static GameObject player, border, coin;
    static GameObject[] models;

    /// <summary>Registers the scene builders, the prefabs and the layer table.</summary>
    public static void Register()
    {
        Engine.Layers["obstacle"] = 8;
        Engine.Scenes["MainMenuScene"] = MainMenu;
        Engine.Scenes["Game"] = Game;
        border = Box(PlayerController.BorderTag, new Vector3(0.8f, 1, 0.2f));
        border.layer = Engine.Layers["obstacle"];
        coin = Box(PlayerController.CoinTag, new Vector3(0.5f, 0.5f, 0.5f));
        models = Enumerable.Range(0, 6).Select(i => Add<Animator>("Model" + i).gameObject).ToArray();
        player = Player();
        var sync = new GameObject("PlayerSync");
        sync.AddComponent<PhotonView>();
        sync.AddComponent<PlayerSynchronizer>();
        Engine.Prefabs["PlayerSync"] = sync;
    }

    static void MainMenu()
    {
        var camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        var events = Add<EventSystem>("EventSystem");
        var menu = Add<MainMenuController>("MainMenuController");
        Add<AdsController>("AdsController");
        var coins = Add<CoinsController>("CoinsController");
        var characters = Add<CharactersController>("CharactersController");
        for (int i = 0; i < CharacterNames.Length; i++)
        {
            var item = Make("Character" + i, characters.gameObject, i).AddComponent<CharacterMenuItem>();
            item.CharacterName = CharacterNames[i];
            item.PriceForCharacter = i * 50;
        }
        var lobby = Add<LobbyController>("LobbyController");

        var canvas = Make("Canvas");
        var coinsPanel = Make("CoinsPanel", canvas);
        Set(coins, "coinsText", Label("Coins", coinsPanel, "0"));
        Set(coins, "timerText", Label("Timer", Make("TimerPanel", coinsPanel), ""));
        Set(coins, "freeLabel", Label("Free", coinsPanel, "FREE").gameObject);
        var charactersPanel = Make("CharactersPanel", canvas);
        Button("Next", charactersPanel, characters.OnSetNextCharacter);
        Button("Prev", charactersPanel, characters.OnSetPrevCharacter);
        characters.CharacterName = Label("CharacterName", charactersPanel, "");
        var buttonsPanel = Make("ButtonsPanel", canvas);
        characters.playButton = Button("Play", buttonsPanel, lobby.OnPlayButtonClick).gameObject;
        characters.BuyButton = Button("Buy", buttonsPanel, characters.OnBuyCharacter).gameObject;
        Label("Price", characters.BuyButton, "");
        Set(coins, "videoButton", Button("Video", buttonsPanel, coins.OnWatchVideo));
        var iap = Make("IAPPanel", canvas);
        iap.AddComponent<Animator>();
        Button("Close", iap, menu.OnCloseIAPPanel);
        var nickname = Add<InputField>("Nickname", canvas);
        nickname.onEndEdit += menu.OnEndEditUserName;

        characters.eventSystem = events;
        Set(lobby, "lobbyUI", canvas);
        Set(lobby, "nicknameText", nickname);
    }

    static void Game()
    {
        var controller = Add<GameController>("GameController");
        var map = Add<MapGenerator>("Map");
        Set(map, "tiles", new MapTile { Borders = border, Coin = coin });

        var canvas = Make("GameCanvas");
        var pregame = Add<PregameUI>("PregamePanel", canvas);
        Label("Waiting", pregame.gameObject, "Waiting for players");
        var dots = Label("Dots", pregame.gameObject, "");
        Set(dots.gameObject.AddComponent<PulsingDots>(), "text", dots);
        var ingame = Add<UiBehaviour>("IngamePanel", canvas);
        Set(ingame, "distanceText", Label("Distance", ingame.gameObject, ""));
        Set(ingame, "timertext", Label("Countdown", ingame.gameObject, ""));
        Set(ingame, "timerImage", Make("TimerImage", ingame.gameObject));
        var gameover = Add<GameOverUI>("GameOverPanel", canvas);
        Set(gameover, "leaders", Enumerable.Range(1, 4).Select(place => Leader(gameover.gameObject, place)).ToArray());
        Set(gameover, "coinsText", Label("RaceCoins", gameover.gameObject, ""));
        Set(gameover, "coinsBonusText", Label("Bonus", gameover.gameObject, ""));
        Set(gameover, "coinsTotalText", Label("Total", gameover.gameObject, ""));
        Set(gameover, "adsbutton", Button("Ads", gameover.gameObject, gameover.OnWatchAdsClick).gameObject);
        Button("Back", gameover.gameObject, gameover.OnBackToMainClick);

        Set(controller, "map", map);
        Set(controller, "gameCamera", Add<Camera>("GameCamera"));
        Set(controller, "playerObject", player);
        controller.PlayerModels = models;
        controller.StartPositions = Enumerable.Range(0, 4).Select(lane => new Vector3(lane, 0, 0)).ToArray();
        Set(controller, "voiceControls", Add<VoiceInput>("VoiceInput"));
        Set(controller, "preGameUI", pregame);
        Set(controller, "ingameUi", ingame);
        controller.GameoverUi = gameover;
    }

    /// <summary>The runner of one lane; its model is added when it starts.</summary>
    static GameObject Player()
    {
        var root = new GameObject("Player");
        var controller = root.AddComponent<PlayerController>();
        Set(controller, "speed", 4f);
        Set(controller, "playerCamera", Make("CameraPoint", root));
        Set(controller, "modelContainer", Make("ModelContainer", root).transform);
        var dead = Make("DeadParticle", root);
        dead.SetActive(false);
        Set(controller, "deadParticle", dead);
        Set(controller, "selfPointer", Make("SelfPointer", root));
        var body = Make("Collider", root);
        Set(controller, "colliderAnimation", body.AddComponent<Animator>());
        body.AddComponent<Collider>().size = new Vector3(0.5f, 1, 0.5f);
        Set(body.AddComponent<PlayerModelBehaviour>(), "controller", controller);
        return root;
    }

    static LeaderboardEntry Leader(GameObject panel, int place)
    {
        var entry = Add<LeaderboardEntry>("Leader" + place, panel);
        Set(entry, "place", Label("Place" + place, entry.gameObject, place.ToString()));
        Set(entry, "nickname", Label("Name" + place, entry.gameObject, ""));
        Set(entry, "meColor", new Color(1, 0.8f, 0));
        Set(entry, "notMeColor", new Color(1, 1, 1));
        return entry;
    }

    static GameObject Box(string tag, Vector3 size)
    {
        var box = Add<Collider>(tag);
        box.size = size;
        box.gameObject.tag = tag;
        return box.gameObject;
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0)
    {
        var made = new GameObject(name);
        if (parent != null)
        {
            made.transform.SetParent(parent.transform, false);
        }
        made.transform.localPosition = new Vector3(x, 0, 0);
        return made;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button Button(string name, GameObject parent, Action onClick)
    {
        var button = Add<Button>(name, parent);
        button.onClick += onClick;
        return button;
    }

    /// <summary>Sets a serialized field, as the scene file does.</summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
