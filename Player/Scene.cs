/*
 * Creates in code every game object and component the game's code refers to and fills their
 * fields, then gives three entry points that play the part of the engine: Tap clicks a named
 * button, Touch sends the ball a trigger or collision message, and Show writes out the state. The
 * static click sound is shared: Build sets it first, and every button made afterwards through
 * Press takes it. Build makes the controller last and then uses reflection to put it into every
 * public field named controller. Tap, Touch and Show all search Host.Objects, so the order of that
 * list decides which object wins when names or distances tie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Velsavel;
using Velsavel.Application;
using Velsavel.Application.Entities;
using Velsavel.Application.Misc;
using Velsavel.Application.Popups;
using Velsavel.Application.Screens;
using Text = Velsavel.Entities.Text;
using Button = Velsavel.Entities.Button;
using Plate = Velsavel.Application.Entities.Plate;
using Screen = Velsavel.Application.Screens.Screen;

/// <summary>
/// The scene, built in code: every object the game's code references, as the scene file would
/// hold them, and what the event system and the physics engine send it.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The click sound given to every button Press makes; a button made before Build assigns it
    /// gets none.
    /// </summary>
    static AudioSource click;

    /// <summary>
    /// With worldPositionStays false the new object keeps its local transform under the parent; a
    /// null parent makes it a root object. The tag is changed only when one is given.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true, string tag = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(active);
        if (tag != null)
        {
            gameObject.tag = tag;
        }
        return gameObject;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true, string tag = null) where T : Component, new()
    {
        return Make(name, parent, active, tag).AddComponent<T>();
    }

    /// <summary>A node that has a look: a UI image, or a renderer in the world.</summary>
    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        var gameObject = Make(name, parent, active);
        gameObject.AddComponent<UnityEngine.UI.Image>();
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The MeshRenderer makes GetComponent&lt;Renderer&gt; find a renderer on these objects, which
    /// Show relies on when it reads the ball's texture.
    /// </summary>
    static T Solid<T>(string name, Transform parent = null, bool active = true, string tag = null) where T : Component, new()
    {
        var gameObject = Make(name, parent, active, tag);
        gameObject.AddComponent<MeshRenderer>();
        return gameObject.AddComponent<T>();
    }

    static BoxCollider Box(Component owner, bool trigger)
    {
        var collider = owner.gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = trigger;
        return collider;
    }

    static AudioSource Sound(string name, Transform parent, string clip)
    {
        var source = Add<AudioSource>(name, parent);
        // Resources.Load takes the path without an extension and gives null when no asset is found
        // at it.
        source.clip = Resources.Load<AudioClip>(clip);
        return source;
    }

    /// <summary>A label; with a key, its text comes from the language file at start.</summary>
    static Text Label(string name, Transform parent, string format = "{0}", string key = null, bool active = true)
    {
        var gameObject = Make(name, parent, active);
        var ui = gameObject.AddComponent<UnityEngine.UI.Text>();
        var text = gameObject.AddComponent<Text>();
        text.format = format;
        if (key != null)
        {
            // The key itself is the visible text until LocalizationText replaces it.
            ui.text = key;
            gameObject.AddComponent<LocalizationText>().key = key;
        }
        return text;
    }

    static T Press<T>(string name, Transform parent, UnityAction action, string key = null, bool active = true) where T : Button, new()
    {
        // The button's object also carries the Image that Ui adds.
        var button = Ui<T>(name, parent, active);
        button.click = click;
        // A null action adds no listener, so the button only does what its own class does on a
        // click.
        if (action != null)
        {
            button.actions.AddListener(action);
        }
        if (key != null)
        {
            Label(name + ".label", button.transform, key: key);
        }
        return button;
    }

    static Button Press(string name, Transform parent, UnityAction action, string key = null)
    {
        return Press<Button>(name, parent, action, key);
    }

    static T View<T>(string name, Transform parent) where T : Screen, new()
    {
        // Every screen starts hidden, so Tap finds none of its buttons until something shows it.
        return Ui<T>(name, parent, false);
    }

    static Coin Coin(string name, Transform parent, bool active = true)
    {
        // Coins carry the COIN tag and a trigger box, so Touch sends them OnTriggerEnter or
        // OnTriggerExit.
        var coin = Solid<Coin>(name, parent, active, "COIN");
        Box(coin, true);
        coin.audioSources.coin = coin.gameObject.AddComponent<AudioSource>();
        coin.audioSources.coin.clip = Resources.Load<AudioClip>("sounds/coin");
        return coin;
    }

    /// <summary>A track piece whose surface (a child with the tag) is what the ball hits.</summary>
    static T Piece<T>(string name, string tag, float length) where T : Element, new()
    {
        // The piece's root starts hidden, so the piece itself never matches in Tap, Touch or Show
        // until it is shown.
        var piece = Make(name, null, false).AddComponent<T>();
        // The surface is the first child, which is why Disk, Slope, Tunnel and Roller read their
        // road renderer with GetChild(0); children added later keep that index unchanged.
        var surface = Add<MeshRenderer>(name + ".surface", piece.transform, true, tag);
        // The surface sits down and forward along a slope: length 60 puts it at (0, -60, 30).
        surface.transform.localPosition = new Vector3(0, -length, length / 2);
        Box(surface, false);
        return piece;
    }

    /// <summary>The jump edge at the end of a tunnel, 120 down and length on.</summary>
    static void Jump(Component tunnel, float length)
    {
        // The JUMP edge is a trigger, so touching it reaches the ball as OnTriggerEnter. The
        // tunnel gets 75, putting the edge at (0, -120, 75).
        var edge = Add<BoxCollider>(tunnel.name + ".jump", tunnel.transform, true, "JUMP");
        edge.isTrigger = true;
        edge.transform.localPosition = new Vector3(0, -120, length);
    }

    static Coin[] Coins(Component parent, int count, float length)
    {
        var coins = new Coin[count];
        for (int i = 0; i < count; i++)
        {
            coins[i] = Coin(parent.name + ".coin" + i, parent.transform);
            // Coins are spaced evenly along the slope's diagonal at fractions (i + 1) / (count +
            // 1): three coins over length 80 sit at z 20, 40 and 60, with y -20, -40 and -60.
            coins[i].transform.localPosition = new Vector3(0, -length * (i + 1) / (count + 1), length * (i + 1) / (count + 1));
        }
        return coins;
    }

    static Elements.Pool Pool(Node prefab)
    {
        return new Elements.Pool { prefab = prefab };
    }

    static Disk Disk(string name, int type)
    {
        // The surface is 10 long while leng is set to 30; both numbers are used as given.
        var disk = Piece<Disk>(name, "DISK", 10);
        disk.meshRender = disk.transform.GetChild(0).GetComponent<MeshRenderer>();
        disk.diskType = type;
        disk.leng = 30;
        disk.jumpRate = 1.5f;
        return disk;
    }

    static Slope Slope(string name, float length)
    {
        // Here leng matches the surface length, and three coins are spread over that same length.
        var slope = Piece<Slope>(name, "SLOP", length);
        slope.meshRender = slope.transform.GetChild(0).GetComponent<MeshRenderer>();
        slope.leng = length;
        slope.coins = Coins(slope, 3, length);
        return slope;
    }

    static Item Ball(int index, Item.State state, int price)
    {
        // Every ball is a currency item; price and state are the only things that vary between
        // them.
        return new Item { type = Item.Type.BALL, category = Item.Category.CURRENCY, index = index, state = state, price = price };
    }

    /// <summary>Builds the scene and returns its controller. The controller is made last, so its
    /// Start, which picks the first state, runs after every other part's.</summary>
    public static Controller Build()
    {
        // This has to come first, since every Press below copies click into the button it makes.
        click = Sound("sound.click", null, "sounds/click");

        // The world: cameras, track parent, colour holders.
        var cameraParent = Add<Node>("camera.parent");
        var camera = Add<Node>("camera", cameraParent.transform);
        // The Camera lives on the inner node, which sits under its own parent so the two can be
        // moved apart; the controller gets both nodes and the Camera.
        var cameraMain = camera.gameObject.AddComponent<Camera>();
        camera.SetPosition(0, 9, -2);
        var environment = Add<Velsavel.Application.Environment>("environment");
        environment.parent = Add<Node>("track");
        environment.audio.menu = Sound("music", environment.transform, "bgm/bj0");
        var canvas = Make("canvas").transform;
        environment.background = Ui<Node>("background", canvas);
        var colors = Add<UIColorController>("ui.colors");
        environment.uiColorController = colors;
        colors.background = Solid<Node>("sky");

        // The ball.
        var character = Solid<Character>("ball", null, false);
        // The Rigidbody sits on the ball's own object, next to the renderer and the Character.
        character.gameObject.AddComponent<Rigidbody>();
        character.audioSources.boost = Sound("sound.boost", character.transform, "sounds/boost");
        character.audioSources.plate = Sound("sound.plate", character.transform, "sounds/plate");
        character.audioSources.trampoline = Sound("sound.trampoline", character.transform, "sounds/trampoline");
        character.audioSourcesStates.coin = new Velsavel.Audio.State();
        character.content = Add<Node>("ball.content");
        var content = character.content.transform;
        character.decoration = Solid<Node>("ball.landing", content, false);
        character.fireParticles = Add<ParticleSystem>("effect.fire", content, false);
        character.linghtParticles = Add<ParticleSystem>("effect.light", content, false);
        character.teleParticles = Add<ParticleSystem>("effect.teleport", content, false);
        character.shuiParticles = Add<ParticleSystem>("effect.water", content, false);
        character.snowParticles = Add<ParticleSystem>("effect.snow", content, false);
        character.teleFollowParticles = Add<ParticleSystem>("effect.teleport.follow", content, false);
        character.teleHitParticles = Add<ParticleSystem>("effect.teleport.hit", content, false);
        character.trail1 = Add<TrailRenderer>("trail1", content);
        character.trail2 = Add<TrailRenderer>("trail2", content);
        character.uvLight1 = Add<UVChainLightning>("lightning1", content);
        character.uvLight2 = Add<UVChainLightning>("lightning2", content);
        character.uvLight3 = Add<UVChainLightning>("lightning3", content);
        // The start speed is 40 and the minimum 30; the two decrease factors are stored as given.
        character.speedStart = 40;
        character.speedMin = 30;
        character.speedDecreaseFactor = 0.05;
        character.rotationDecreaseFactor = 0.5;

        // Steering, whose colour the track elements follow.
        var control = Solid<Control>("control");
        control.scale = 50;
        control.factor = 6;
        control.cameraPositionRange = 2;
        control.cameraPositionFactor = 0.5f;
        control.elementPositionRange = 10;

        // The track builder: a plate is 6 wide and 15.63 long, rows step 12 on and 5 down.
        var generator = Add<Generator>("generator");
        generator.distance = 300;
        var plates = Add<Velsavel.Application.Generators.Plate>("generator.plate", generator.transform);
        generator.components.plate = plates;
        plates.active = true;
        plates.settings.plate = new Velsavel.Application.Generators.Plate.PlateSettings { active = true, minSize = 1, maxSize = 4, size = new Vector3(6, 0.5f, 1), space = new Vector3(8, 5, 10) };
        plates.settings.decoration = new Velsavel.Application.Generators.Plate.DecorationSettings { active = true, minCount = 1, maxCount = 3, space1 = 14, space2 = 6 };

        // The element prefabs, hidden, that the pools copy.
        var plate = Solid<Plate>("plate", null, false, "PLATE");
        // The plate has two boxes on one object, a trigger and a solid one. Which of them Touch
        // uses is whichever GetComponent<Collider> returns.
        plate.collider1 = Box(plate, true);
        plate.collider2 = Box(plate, false);
        // Trampoline and boost are tagged children with their own trigger boxes, so Touch can
        // reach them by tag apart from the plate.
        plate.trampoline = Solid<Trampoline>("trampoline", plate.transform, true, "TRAMPOLINE");
        Box(plate.trampoline, true);
        plate.trampoline.element = Solid<Node>("trampoline.element", plate.trampoline.transform);
        plate.boost = Solid<Boost>("boost", plate.transform, true, "BOOST");
        Box(plate.boost, true);
        var finish = Solid<FinishPlate>("finish", null, false, "FINISH");
        finish.collider1 = Box(finish, true);
        finish.collider2 = Box(finish, false);
        var tunnel = Piece<Tunnel>("tunnel", "TUNNEL", 60);
        tunnel.roadRender = tunnel.transform.GetChild(0).GetComponent<MeshRenderer>();
        tunnel.topRender = Add<MeshRenderer>("tunnel.top", tunnel.transform);
        tunnel.dangerRender = Add<MeshRenderer>("tunnel.danger", tunnel.transform);
        // Box returns the collider, and its gameObject is the wall, tagged DANGER with a solid
        // box, so Touch sends it as a collision.
        tunnel.left = Box(Add<MeshRenderer>("tunnel.left", tunnel.transform, true, "DANGER"), false).gameObject;
        tunnel.right = Box(Add<MeshRenderer>("tunnel.right", tunnel.transform, true, "DANGER"), false).gameObject;
        // The tunnel's jump edge and its leng are both 75, while its surface uses 60.
        Jump(tunnel, 75);
        tunnel.leng = 75;
        var begin = Piece<BeginTunnel>("begin", "BEGIN", 60);
        // Begin gets a jump edge at 70 but no leng.
        Jump(begin, 70);
        var roller = Piece<Roller>("roller", "ROLLER", 100);
        roller.meshRender = roller.transform.GetChild(0).GetComponent<MeshRenderer>();
        // The roller's leng of 170 is larger than the 100 its surface and its coins use.
        roller.leng = 170;
        roller.coins = Coins(roller, 3, 100);
        var decoration = Add<Decoration>("tree", null, false);
        decoration.element = Solid<Node>("tree.element", decoration.transform);
        decoration.meshRender = decoration.element.GetComponent<MeshRenderer>();
        var dust = Add<CharacterDecoration3>("dust", null, false);
        dust.element = Solid<Node>("dust.element", dust.transform);

        // One pool for each kind of track piece, each holding a hidden prefab. Show counts the
        // live elements of every public field of type Elements.Pool.
        var elements = new Elements
        {
            plate = Pool(plate),
            coin = Pool(Coin("coin", null, false)),
            tunnels = Pool(tunnel),
            roller = Pool(roller),
            thinSlope = Pool(Slope("slope.long", 80)),
            thinSlopeS = Pool(Slope("slope.short", 60)),
            begin = Pool(begin),
            finishPlate = Pool(finish),
            diskCircle = Pool(Disk("disk.circle", 0)),
            diskDiamond = Pool(Disk("disk.diamond", 1)),
            diskTriangle = Pool(Disk("disk.triangle", 2)),
            decoration1 = Pool(decoration),
            characterDecoration2 = Pool(Solid<CharacterDecoration2>("streak", null, false)),
            characterDecoration3 = Pool(dust),
        };

        // Run and saved values, and the currency display they update.
        var counter = Add<BcData>("counter");

        // The screens and popups, hidden until shown.
        var menu = View<Menu>("menu", canvas);
        menu.title = Label("title", menu.transform, key: "TITLE");
        menu.nameShade = Ui<Node>("title.shade", menu.transform);
        menu.score = Ui<Node>("menu.score", menu.transform);
        var currency = Ui<DisplayCurrency>("currency", menu.transform);
        currency.icon = Ui<Node>("currency.icon", currency.transform);
        currency.text = Label("currency.text", currency.transform);
        menu.currency = currency;
        // The menu and the counter share one DisplayCurrency, and the counter writes into its
        // label directly.
        counter.currency = currency;
        counter.texts.currency = currency.text;
        menu.buttom = Ui<Node>("menu.bottom", menu.transform);
        var bottom = menu.buttom.transform;
        menu.tutorial = Label("tutorial", menu.transform, key: "HOLD AND DRAG TO STEER");
        // The start button goes into no field; Tap can still reach it by its name, "start".
        Press("start", menu.transform, menu.OnStart, "TAP TO START");
        var play = Press("play", menu.transform, menu.OnPlay);
        menu.txtNormal = Label("play.label", play.transform, key: "PLAY");
        menu.normalLine = Label("play.line", play.transform, key: "____");
        var endless = Press("endless", menu.transform, menu.OnEndless);
        menu.txtEndless = Label("endless.label", endless.transform, key: "ENDLESS");
        menu.endlessLine = Label("endless.line", endless.transform, key: "____");
        menu.selColor = Color.white;
        // The same white at half alpha marks whichever mode is not selected.
        menu.unSelColor = new Color(1, 1, 1, 0.5f);
        menu.buttons.btnShop = Press("store", bottom, menu.OnStore, "STORE");
        var social = Press<SocialButton>("facebook", bottom, menu.OnFacebook, "FACEBOOK");
        social.index = "social.facebook";
        // The badge stands over the button, outside the menu, so showing the menu again does
        // not bring back a badge already claimed.
        var badge = Label("facebook.badge", canvas, "+{0}", active: false);
        // With the "+{0}" format the badge reads "+50".
        badge.SetData(50);
        social.background = badge;
        menu.buttons.btnFacebook = social;
        menu.buttons.btnPraise = Press("rate", bottom, menu.OnRate, "RATE");
        menu.buttons.btnSound = Press("settings", bottom, menu.OnMore, "SETTINGS");
        Press("leaderboard", bottom, menu.OnRank, "LEADERBOARD");
        Press("twitter", bottom, menu.OnTwitter, "TWITTER");
        Press("instagram", bottom, menu.OnInstagram, "INSTAGRAM");
        Press("wheel", bottom, menu.OnWheel, "WHEEL");
        // No action is passed, so a click does only what DisplayApplication itself does.
        var application = Press<DisplayApplication>("application", bottom, null);
        application.icon = Ui<Node>("application.icon", application.transform);
        application.text = Label("application.name", application.transform);

        var game = View<Game>("game", canvas);
        game.texts.score = Label("score", game.transform);
        game.texts.lv = Label("level", game.transform);
        game.texts.time = Label("time", game.transform, active: false);
        // The counter and the game screen share the time label, which starts hidden.
        counter.texts.time = game.texts.time;
        game.buttons.pause = Press("pause", game.transform, game.OnPause, "PAUSE");
        game.progress = Ui<Node>("progress", game.transform);
        game.progressBackground = Ui<Node>("progress.background", game.progress.transform);
        game.progressForeground = Ui<Node>("progress.bar", game.progress.transform);
        // The bar's size is set to 650 by 20 here; Show reads the progress back from this node.
        game.progressForeground.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(650, 20);
        game.progressElement = Ui<Node>("progress.ball", game.progress.transform);

        var ready = View<Ready>("ready", canvas);
        ready.tutorial = Label("ready.tutorial", ready.transform, key: "HOLD AND DRAG TO STEER");

        var more = View<More>("settings.screen", canvas);
        more.background = Ui<Node>("settings.background", more.transform);
        more.decoration1 = Ui<Node>("settings.decoration", more.transform);
        more.texts.title = Label("settings.title", more.transform, key: "SETTINGS");
        more.texts.sound = Label("sound.label", more.transform, key: "SOUND");
        more.texts.music = Label("music.label", more.transform, key: "MUSIC");
        more.texts.vibration = Label("vibration.label", more.transform, key: "VIBRATION");
        more.buttons.close = Press("settings.close", more.transform, more.OnClose, "CLOSE");
        // Until something turns interactions back on, Tap answers that the close button does not
        // take taps, and Show leaves it out of the button list.
        more.buttons.close.interactions = false;
        more.buttons.sound = Switch("sound", more.transform, more.OnSound);
        more.buttons.music = Switch("music", more.transform, more.OnMusic);
        more.buttons.vibration = Switch("vibration", more.transform, more.OnVibration);
        Press("mediations", more.transform, more.OnMediations, "ADS");

        var promotion = View<Promotion>("promotion", canvas);
        promotion.background = Ui<Node>("promotion.background", promotion.transform);
        Label("promotion.title", promotion.transform, key: "DAILY REWARD");
        promotion.buttons.btnDouble = Press("double", promotion.transform, promotion.OnDouble, "DOUBLE");
        promotion.buttons.close = Press("promotion.close", promotion.transform, promotion.OnClose, "CLOSE");
        promotion.buttons.close.interactions = false;
        // Day i + 1 gets rewards[i], so day 1 gives 10 and day 7 gives 100; the array, the element
        // array and the loop all count seven.
        var rewards = new[] { 10, 20, 30, 40, 50, 60, 100 };
        promotion.elements = new DisplayPromotionElement[7];
        for (int i = 0; i < 7; i++)
        {
            var day = Press<DisplayPromotionElement>("day" + (i + 1), promotion.transform, null);
            day.promotion = promotion;
            day.day = i + 1;
            day.reward = rewards[i];
            // Each day's text has three slots, for the day number and two more values.
            day.text = Label("day" + (i + 1) + ".text", day.transform, "DAY {0}: {1} ({2})");
            promotion.elements[i] = day;
        }

        var finishScreen = View<Finish>("finish.screen", canvas);
        finishScreen.score = Label("finish.score", finishScreen.transform, "SCORE {0}");
        finishScreen.best = Label("finish.best", finishScreen.transform, "BEST {0}");
        Press("again", finishScreen.transform, finishScreen.OnPlay, "PLAY AGAIN");
        Press("home", finishScreen.transform, finishScreen.OnHome, "HOME");
        var gift = Press<PresentButton>("gift", finishScreen.transform, null);
        gift.text1 = Label("gift.time", gift.transform, "{0}:{1}");
        gift.text2 = Label("gift.open", gift.transform, key: "OPEN");
        gift.audio.active1 = Sound("gift.sound1", gift.transform, "sounds/gift1");
        gift.audio.active2 = Sound("gift.sound2", gift.transform, "sounds/gift2");
        gift.audio.active3 = Sound("gift.sound3", gift.transform, "sounds/gift3");
        gift.audio.normal = Sound("gift.wait", gift.transform, "sounds/wait");

        var revive = View<Revive>("revive.screen", canvas);
        Label("revive.title", revive.transform, key: "CONTINUE?");
        Press("revive", revive.transform, revive.OnRevive, "WATCH VIDEO");
        Press("skip", revive.transform, revive.OnSkip, "NO THANKS");

        var store = View<Store>("store", canvas);
        Label("store.title", store.transform, key: "STORE");
        store.content = Ui<Node>("store.content", store.transform);
        // The template row has no parent and is hidden, so neither Tap nor Show ever sees it.
        store.element = Press("store.element", null, null);
        store.element.gameObject.SetActive(false);
        Label("store.element.text", store.element.transform, "{0} {1}");
        Press("store.close", store.transform, store.OnClose, "CLOSE");

        var wheel = View<Wheel>("wheel.screen", canvas);
        wheel.particles = new WheelParticle[3];
        for (int i = 0; i < 3; i++)
        {
            // Each of the three particles can use the same three sprites, loaded from the Wheel
            // folder.
            wheel.particles[i] = Ui<WheelParticle>("wheel.particle" + i, wheel.transform);
            wheel.particles[i].sprites = new List<Sprite> { Resources.Load<Sprite>("Wheel/star"), Resources.Load<Sprite>("Wheel/gem"), Resources.Load<Sprite>("Wheel/coin") };
        }
        Press("wheel.close", wheel.transform, wheel.OnClose, "CLOSE");

        var pause = View<PauseMenu>("pause.popup", canvas);
        Label("pause.title", pause.transform, key: "PAUSED");
        Press("resume", pause.transform, pause.OnResume, "RESUME");
        Press("pause.home", pause.transform, pause.OnHome, "HOME");

        var process = View<Process>("process", canvas);
        process.text = Label("process.text", process.transform);

        var newBall = View<NewBall>("newball", canvas);
        newBall.text = Label("newball.text", newBall.transform, "BALL {0}: {1}");
        newBall.unlock = Press("unlock", newBall.transform, newBall.OnUnlock, "UNLOCK");
        Press("newball.close", newBall.transform, newBall.OnClose, "CLOSE");

        var missionReward = View<CurrencyMission>("mission.popup", canvas);
        missionReward.text = Label("mission.reward", missionReward.transform, "+{0}");
        Press("mission.claim", missionReward.transform, missionReward.OnClaim, "CLAIM");
        var present = View<CurrencyPresent>("gift.popup", canvas);
        // The present popup's first value is set to 30.
        present.first = 30;
        present.text = Label("gift.reward", present.transform, "+{0}");
        Press("gift.claim", present.transform, present.OnClaim, "CLAIM");
        // This popup goes to the controller's promotion currency slot.
        var socialReward = View<Currency>("social.popup", canvas);
        socialReward.text = Label("social.reward", socialReward.transform, "+{0}");
        Press("social.claim", socialReward.transform, socialReward.OnClaim, "CLAIM");

        // The game's controllers.
        var mission = Add<ConMission>("missions");
        var storeItems = Add<ConStore>("store.items");
        // Ball 2001 is owned, 2002 is the one selected, and 2003 through 2024 are locked at 100
        // for each step past 2002: 2003 costs 100 and 2024 costs 2200.
        storeItems.items.Add(Ball(2001, Item.State.NORMAL, 0));
        storeItems.items.Add(Ball(2002, Item.State.SELECTED, 0));
        for (int index = 2003; index <= 2024; index++)
        {
            storeItems.items.Add(Ball(index, Item.State.LOCKED, 100 * (index - 2002)));
        }
        // Seven plate skins, 2002 to 2008, with 2002 selected; they get no category and no price.
        for (int index = 2002; index <= 2008; index++)
        {
            storeItems.items.Add(new Item { type = Item.Type.PLATE, index = index, state = index == 2002 ? Item.State.SELECTED : Item.State.LOCKED });
        }
        var notifications = Add<ConNotifications>("notifications");
        // The banner starts hidden; Show lists it along with the screens whenever it is shown.
        notifications.banner = Ui<Node>("notification", canvas, false);
        notifications.text = Label("notification.text", notifications.banner.transform);
        var applications = Add<ConApplications.Applications>("applications");
        applications.applications.Add(new ConApplications.Structure.Application { id = "1", name = "App One", bundle = "com.example.one" });
        applications.applications.Add(new ConApplications.Structure.Application { id = "2", name = "App Two", bundle = "com.example.two" });
        // The colour controller acts on the menu title and the score label.
        colors.nodes = new Node[] { menu.title, game.texts.score };

        var controller = Add<Controller>("controller");
        controller.environment = environment;
        controller.character = character;
        controller.counter = counter;
        controller.control = control;
        controller.generator = generator;
        controller.cameras.main = camera;
        controller.cameras.parent = cameraParent;
        controller.cameraMain = cameraMain;
        controller.screens = new Controller.ScreenViews { menu = menu, game = game, ready = ready, more = more, promotion = promotion, finish = finishScreen, revive = revive, store = store, wheel = wheel };
        controller.popups.pause = pause;
        controller.popups.process = process;
        controller.popups.unlock.newBall = newBall;
        controller.popups.currency.mission = missionReward;
        controller.popups.currency.present = present;
        controller.popups.currency.promotion = socialReward;
        controller.elements = elements;
        controller.controllers = new Controller.Controllers { mission = mission, store = storeItems, notifications = notifications, applications = applications };

        // Every slot for the controller points at it.
        foreach (var gameObject in Host.Objects().Where(o => o.transform.parent == null))
        {
            foreach (var behaviour in gameObject.transform.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // With DeclaredOnly each level of the type chain is searched separately, so a
                // controller field declared on a base class is found at that base. Only a public
                // instance field whose type is exactly Controller is set.
                for (var type = behaviour.GetType(); type != null; type = type.BaseType)
                {
                    var field = type.GetField("controller", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                    if (field != null && field.FieldType == typeof(Controller))
                    {
                        field.SetValue(behaviour, controller);
                    }
                }
            }
        }
        return controller;
    }

    static SwitchButton Switch(string name, Transform parent, UnityAction action)
    {
        // A switch has no key of its own, so it gets no ".label" child; its ON and OFF labels
        // become the two states.
        var button = Press<SwitchButton>(name, parent, action);
        button.enable = Label(name + ".on", button.transform, key: "ON");
        button.disable = Label(name + ".off", button.transform, key: "OFF");
        return button;
    }

    /// <summary>Clicks the shown button of that name, as the event system would: a screen shown
    /// over the button's screen takes the tap instead.</summary>
    public static string Tap(string name)
    {
        foreach (var gameObject in Host.Objects())
        {
            // The first object in Host.Objects order with that name that is shown and handles
            // clicks wins; hidden copies with the same name are passed over.
            if (gameObject.name == name && gameObject.activeInHierarchy && gameObject.GetComponent<IPointerClickHandler>() != null)
            {
                var button = gameObject.GetComponent<Button>();
                // Only Button components are checked for interactions; any other click handler is
                // clicked without that check.
                if (button != null && !button.interactions)
                {
                    return name + " does not take taps now";
                }
                var screen = gameObject.transform;
                // Climbs to the nearest ancestor with a Screen, or to the root when there is none.
                while (screen.parent != null && screen.GetComponent<Screen>() == null)
                {
                    screen = screen.parent;
                }
                // A shown screen that shares the found screen's parent and comes after it in
                // Host.Objects counts as on top. With the store shown over the menu, tapping
                // "play" gives "play is under store".
                var over = Host.Objects().Select(o => o.transform).SkipWhile(t => t != screen).Skip(1)
                    .FirstOrDefault(t => t.parent == screen.parent && t.GetComponent<Screen>() != null && t.gameObject.activeInHierarchy);
                if (over != null)
                {
                    return name + " is under " + over.name;
                }
                // The handler gets a new event with no position or button filled in.
                gameObject.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
                return "tapped " + name;
            }
        }
        return "no shown button " + name;
    }

    /// <summary>The ball starts (or stops) touching the nearest live object with that tag, sent
    /// as the physics engine does: to a trigger as OnTrigger, else as OnCollision; nothing reaches
    /// a ball that is gone.</summary>
    public static string Touch(Controller controller, string tag, bool enter)
    {
        var ball = controller.character;
        // A hidden ball gets no message at all, whatever the tag.
        if (!ball.gameObject.activeInHierarchy)
        {
            return "the ball is gone";
        }
        var touched = Host.Objects()
            .Where(o => o.tag == tag && o.activeInHierarchy && o.GetComponent<Collider>() != null && o.GetComponent<Collider>().enabled)
            .OrderBy(o => Vector3.Distance(o.transform.position, ball.transform.position))
            .FirstOrDefault();
        if (touched == null)
        {
            return "no live " + tag;
        }
        var collider = touched.GetComponent<Collider>();
        // The kind of message depends only on the collider GetComponent returns on the object that
        // was touched.
        if (collider.isTrigger)
        {
            ball.gameObject.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", collider);
        }
        else
        {
            // Collision messages get a new Collision built from the collider, while trigger
            // messages get the collider itself.
            ball.gameObject.SendMessage(enter ? "OnCollisionEnter" : "OnCollisionExit", new Collision(collider));
        }
        return (enter ? "touching " : "left ") + touched.name + " at " + touched.transform.position;
    }

    /// <summary>What the screen shows.</summary>
    public static string Show(Controller controller)
    {
        var counter = controller.counter.values;
        var ball = controller.character;
        var text = new StringBuilder();
        // The paused marker is added only when IsPause is true.
        text.AppendLine(string.Format("state {0} (before {1}){2}", controller.state, controller.previous, controller.IsPause() ? " paused" : string.Empty));
        text.AppendLine(string.Format("score {0}  best {1}  currency {2}  level {3}  mode {4}  progress {5:0.00}",
            counter.score.current, counter.score.best, counter.currency, counter.level, controller.counter.gameType, controller.screens.game.progressForeground.GetProgress()));
        text.AppendLine("mission: " + controller.controllers.mission.GetCurrentMission().GetDescription() + " (" + controller.controllers.mission.GetCurrentMission().state + ")");
        // For each Pool field this makes "name count" from elements whose states.create is set.
        // Entries ending in " 0" are dropped, so "coin 0" disappears while "plate 10" stays.
        var pieces = typeof(Elements).GetFields().Where(f => f.FieldType == typeof(Elements.Pool))
            .Select(f => f.Name + " " + ((Elements.Pool)f.GetValue(controller.elements)).GetElements().Count(e => e.states.create)).Where(p => !p.EndsWith(" 0"));
        text.AppendLine("track built to z " + controller.generator.components.plate.position.z.ToString("0") + ": " + string.Join(", ", pieces));
        // The skin is the name of the renderer material's main texture, or "none" when there is no
        // texture.
        text.AppendLine(string.Format("ball {0} at {1} velocity {2} speed {3:0.0} skin {6}  camera {4} field of view {5:0.0}", ball.states.create ? "rolling" : "gone", ball.transform.position, ball.GetVelocity(), ball.speed, controller.cameras.main.transform.position, controller.cameraMain.fieldOfView, ball.GetComponent<Renderer>().material.mainTexture?.name ?? "none"));
        var music = controller.environment.audio.menu;
        text.AppendLine(string.Format("music {0} {1} volume {2:0.00}  settings: sound {3}, music {4}, vibration {5}", music.clip.name, music.isPlaying ? "playing" : "stopped", music.volume,
            Velsavel.Audio.Sound.state, Velsavel.Audio.Music.state, Vibration.state));
        foreach (var gameObject in Host.Objects())
        {
            // Only shown screens and the banner get a line; objects under them are listed through
            // their ancestor.
            if (gameObject.activeInHierarchy && (gameObject.GetComponent<Screen>() != null || gameObject == controller.controllers.notifications.banner.gameObject))
            {
                // Without includeInactive, only shown labels and buttons are listed, and buttons
                // with interactions off are filtered out after that.
                var texts = gameObject.transform.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => "\"" + t.text + "\"");
                var buttons = gameObject.transform.GetComponentsInChildren<Button>().Where(b => b.interactions).Select(b => b.name);
                text.AppendLine("  " + gameObject.name + ": " + string.Join(" ", texts) + "  buttons: " + string.Join(" ", buttons));
            }
        }
        // TrimEnd drops the newline that the last AppendLine leaves behind.
        return text.ToString().TrimEnd();
    }
}
