/*
 * Constructs the whole playable scene from code: Build creates a Game component, then builds the
 * runner, camera, services on the Game object, UI, tutorial and town in a fixed order, storing
 * each new component in a field of Game as it goes. Spawner and death-effect templates are made
 * under one inactive Prefabs root held in _prefabs, so their components sit idle in the scene
 * while copies made from them start active. Layer names are resolved through LayerMask during the
 * build, so the layers declared in Setup must exist before Build runs. The static invincibility
 * flag is read only while building, and it picks which pickup spawner and template the town gets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Builds scene 0 in code, as Unity would load it: the camera, the game and its UI, the runner,
/// the tutorial, the town with its buildings, lanes, intersection, dog, pond and hole, and the
/// prefabs the spawners use. Art and sound are blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Build places the pond, the hole and the dog at these points but copies only x and y, so a z
    /// given here has no effect.
    /// </summary>
    public static readonly Vector3 PondPosition = new Vector3(15, -20, 0);
    public static readonly Vector3 HolePosition = new Vector3(-30, -60, 0);
    public static readonly Vector3 DogPosition = new Vector3(-15, 10, 0);

    // The two pickups share the Collectable layer, so the scene holds one or the other.
    public static bool invincibility;

    /// <summary>
    /// Root of every template Build makes. It is inactive, so children parented to it through Make
    /// do not run. Copies made by Instantiate without a parent take only the template's own active
    /// flag, so they start active.
    /// </summary>
    static Transform _prefabs;
    static Dictionary<SoundType, AudioClip> _clips;

    // Declares the project's layers and registers the scene, so that Retry and the settings
    // button can load it again.
    public static void Setup()
    {
        Host.DeclareLayers(Layers.Player, Layers.Follower, Layers.Environment, Layers.Collectable, Layers.Car, Layers.CarNonTrigger, Layers.Road);
        Host.RegisterScene(0, "Town", Build);
    }

    /// <summary>
    /// NameToLayer gives −1 for a name that is not a layer, so every name passed here must be one
    /// of the layers declared in Setup.
    /// </summary>
    static int Layer(string name) { return LayerMask.NameToLayer(name); }

    /// <summary>
    /// Each resolved name sets the bit 1 &lt;&lt; layer. Names with no layer are skipped, so a
    /// misspelled name gives a mask that silently leaves that layer out.
    /// </summary>
    static LayerMask Mask(params string[] names) { return LayerMask.GetMask(names); }

    /// <summary>
    /// With worldPositionStays false, the object keeps local values under its parent, and the
    /// position is then set as local (x, y, 0); with no parent that is the world position. z is
    /// always 0, so the camera sets its depth afterwards. A null layer keeps the default layer, as
    /// for the dog, pond and hole.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string layer = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (layer != null) go.layer = Layer(layer);
        return go;
    }

    /// <summary>
    /// Returns the same object so it can wrap a Make call; the object stays off until other code
    /// activates it.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The TextMesh goes on a new child so the label moves with its parent, and callers store the
    /// component rather than its object.
    /// </summary>
    static TextMesh Text(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        var label = Make(name, parent, x, y).AddComponent<TextMesh>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Mono clip at 44100 Hz whose sample count is 44100 times seconds cast to int, so 1 second
    /// gives 44100 samples and 1.5 gives 66150.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1)
    {
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    static SoundLibrary.Sound Sound(string name, float seconds = 1)
    {
        return new SoundLibrary.Sound { clip = Clip(name, seconds) };
    }

    /// <summary>
    /// Every boxed object also gets an empty SpriteRenderer. The trigger flag picks an overlap-only
    /// collider or a solid one: walls and buildings are solid, while the crossing, car, pond and
    /// hole are triggers.
    /// </summary>
    static void Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        go.AddComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The caption is a child TextMesh named Label; the Button is added last, after the AlphaGroup,
    /// and returned.
    /// </summary>
    static Button MakeButton(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        var go = Make(name, parent, x, y);
        go.AddComponent<AlphaGroup>();
        Text("Label", go.transform, text);
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// Each call makes a new death-effect template and a new stain template under _prefabs, so it
    /// must run after Build has set _prefabs; otherwise they would become active scene roots. Two
    /// calls with one effect name, such as the pond's two Splash entries, make two separate
    /// templates that share a name.
    /// </summary>
    static KillOnContact.KillableLayer Killable(string layer, string effect)
    {
        return new KillOnContact.KillableLayer { layerMask = Mask(layer), deathAnimation = DeathAnimation(effect), stain = Stain(effect) };
    }

    /// <summary>
    /// The name comes from the effect, so "Runner" gives RunnerDeath, with a ParticleSystem and
    /// AutoDestructShuriken that each copy carries.
    /// </summary>
    static GameObject DeathAnimation(string name)
    {
        var go = Make(name + "Death", _prefabs);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<AutoDestructShuriken>();
        return go;
    }

    /// <summary>
    /// "Runner" gives RunnerStain; BuildTown calls this directly to get ScorchStain.
    /// </summary>
    static GameObject Stain(string name)
    {
        var go = Make(name + "Stain", _prefabs);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// Order matters here: _prefabs must exist before any template is made, and the runner must
    /// exist before the camera, whose Follow targets game.player.transform, and before BuildTown,
    /// which may add Invincibility to it. Each call reassigns _prefabs, so every build fills a
    /// fresh inactive root.
    /// </summary>
    public static void Build()
    {
        _prefabs = Inactive(Make("Prefabs")).transform;
        _clips = new Dictionary<SoundType, AudioClip>();

        var game = Make("Game").AddComponent<Game>();
        game.debugWithoutAds = true;
        game.player = BuildRunner();
        BuildCamera(game);
        BuildGameObject(game);
        BuildUI(game);
        BuildTutorial(game);
        BuildTown(game);
    }

    static Player BuildRunner()
    {
        // The runner stands at the origin on the Player layer. Its sprite and Animator live on the
        // Body child, so the animator reference points there and not at the root.
        var go = Make("Runner", null, 0, 0, Layers.Player);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        go.AddComponent<Killable>();
        go.AddComponent<AlphaGroup>();
        var energy = go.AddComponent<Energy>();
        energy.maxValue = 20;
        energy.depleteBy = 1;
        energy.depleteRate = 1;
        var steps = go.AddComponent<AudioSource>();
        steps.clip = Clip("Footsteps");
        steps.loop = true;
        var body = Make("Body", go.transform);
        body.AddComponent<SpriteRenderer>();
        var player = go.AddComponent<Player>();
        player.body = body;
        player.animator = body.AddComponent<Animator>();
        player.normalSpeed = 6;
        player.invincibleDuration = 2;
        player.radiusToDestroyEnemies = 8;
        // One mask that holds both the Follower and Car layers.
        player.enemyLayers = Mask(Layers.Follower, Layers.Car);
        return player;
    }

    static void BuildCamera(Game game)
    {
        var go = Make("Camera");
        // Make left z at 0; the camera is pulled back to −10 so that the z = 0 plane, where
        // everything else sits, lies in front of it.
        go.transform.localPosition = new Vector3(0, 0, -10);
        // orthographicSize is half the view height, so 18 shows 36 world units from top to bottom.
        go.AddComponent<Camera>().orthographicSize = 18;
        go.AddComponent<Follow>().target = game.player.transform;
        game.gameCamera = go.AddComponent<GameCamera>();
        var indicator = go.AddComponent<NearbyEnergyIndicator>();
        indicator.radius = 40;
        indicator.detectInterval = 1;
        indicator.indicatorPrefab = Make("Arrow", _prefabs);
        indicator.indicatorPrefab.AddComponent<SpriteRenderer>();
    }

    static void BuildGameObject(Game game)
    {
        // The Audience and Audio holders become children of the Game object, while the combo label
        // is a separate root at (0, 12) that starts inactive.
        var go = game.gameObject;
        go.AddComponent<Analytics>();
        go.AddComponent<AppControllerStarter>();
        go.AddComponent<AudioSource>().clip = Clip("Crowd");
        var combo = go.AddComponent<ComboListener>();
        combo.comboClip = Clip("Combo");
        combo.comboCooldown = 1.5f;
        var comboLabel = Inactive(Make("Combo", null, 0, 12));
        // LabelWithShadow takes its main TextMesh from the Combo object itself and its shadow from
        // a child TextMesh with empty text.
        combo.comboLabel = comboLabel.AddComponent<LabelWithShadow>();
        combo.comboLabel.label = comboLabel.AddComponent<TextMesh>();
        combo.comboLabel.shadow = Text("Shadow", comboLabel.transform, "");

        var audience = Make("Audience", go.transform);
        audience.AddComponent<AudioSource>();
        audience.AddComponent<Audience>();

        var audio = Make("Audio", go.transform);
        var library = audio.AddComponent<SoundLibrary>();
        // Enum.GetValues lists every SoundType in value order, so the library holds exactly one
        // Library per type, each with a single one-second clip named after the type. A new
        // SoundType value gets an entry without any change here.
        var types = (SoundType[])Enum.GetValues(typeof(SoundType));
        library.libraries = Array.ConvertAll(types, type => new SoundLibrary.Library { type = type, sounds = new[] { Sound(type.ToString()) } });
        audio.AddComponent<AudioPool>();
        game.audio = audio.AddComponent<AudioManager>();
    }

    static void BuildUI(Game game)
    {
        // Each screen is a root object. The HUD, the modals, the settings menu and the swipe hint
        // start inactive, while IntroUI and Instruction start active. Positions of texts and
        // buttons are local to their screen.
        game.touchInput = Make("TouchArea").AddComponent<TouchInput>();

        var hud = Inactive(Make("HUD"));
        game.hud = hud.AddComponent<HUD>();
        game.hud.pauseButton = MakeButton("Pause", hud.transform, "II", 8, 16);
        // The kill count is a TextMesh whose object also carries the Tally that the HUD stores.
        var kills = Text("Kills", hud.transform, "0", -8, 16);
        game.hud.killTally = kills.gameObject.AddComponent<Tally>();
        game.hud.timeText = Text("Time", hud.transform, "0:00", 0, 16);
        game.hud.fade = Inactive(Make("Fade", hud.transform));
        game.hud.fade.AddComponent<SpriteRenderer>();

        var intro = Make("IntroUI");
        intro.AddComponent<Animator>();
        var introUI = intro.AddComponent<IntroUI>();
        introUI.settingsButton = MakeButton("Settings", intro.transform, "SETTINGS", 7, -15);
        introUI.settingsMenu = Inactive(Make("SettingsMenu", intro.transform));
        Text("SettingsTitle", introUI.settingsMenu.transform, "SETTINGS MENU");
        game.introUI = intro;

        var instruction = Make("Instruction");
        game.instruction = instruction.AddComponent<Instruction>();
        game.instruction.swipeToSteer = Inactive(Make("SwipeToSteer", instruction.transform));
        game.instruction.swipeToSteer.AddComponent<AlphaGroup>();
        Text("SwipeText", game.instruction.swipeToSteer.transform, "SWIPE TO STEER");

        var continueModal = Modal("ContinueModal");
        game.continueModal = continueModal.AddComponent<ContinueModal>();
        game.continueModal.continueButton = MakeButton("Continue", continueModal.transform, "CONTINUE", 0, 2);
        game.continueModal.giveUpButton = MakeButton("GiveUp", continueModal.transform, "GIVE UP", 0, -2);

        var gameOver = Modal("GameOverModal");
        game.gameOverModal = gameOver.AddComponent<GameOverModal>();
        game.gameOverModal.scoreToShowRatePrompt = 2;
        // The four result rows sit 3 units apart, from y 6 down to −3. Only the TIME and KILLS
        // rows get a NEW BEST badge, and only the two time rows are formatted as time.
        game.gameOverModal.timeField = Field("TimeField", gameOver.transform, "TIME", 6, true, true);
        game.gameOverModal.bestTimeField = Field("BestTimeField", gameOver.transform, "BEST TIME", 3, true, false);
        game.gameOverModal.killsField = Field("KillsField", gameOver.transform, "KILLS", 0, false, true);
        game.gameOverModal.bestKillsField = Field("BestKillsField", gameOver.transform, "BEST KILLS", -3, false, false);
        game.gameOverModal.retryButton = MakeButton("Retry", gameOver.transform, "RETRY", 0, -8);

        var ratePrompt = Modal("RatePromptModal");
        game.ratePromptModal = ratePrompt.AddComponent<RatePromptModal>();
        game.ratePromptModal.rateButton = MakeButton("Rate", ratePrompt.transform, "RATE", 0, 2);
        game.ratePromptModal.laterButton = MakeButton("Later", ratePrompt.transform, "LATER", 0, -1);
        game.ratePromptModal.cancelButton = MakeButton("Cancel", ratePrompt.transform, "NO THANKS", 0, -4);
    }

    /// <summary>
    /// Every modal starts inactive at the origin with an AlphaGroup on its root.
    /// </summary>
    static GameObject Modal(string name)
    {
        var go = Inactive(Make(name));
        go.AddComponent<AlphaGroup>();
        return go;
    }

    /// <summary>
    /// Child names come from replacing Field in the row name, so TimeField gets TimeLabel,
    /// TimeValue and TimeNewBest. The caption sits at x −4, the value at 4 with empty text, and the
    /// badge at 8.
    /// </summary>
    static AnimatedField Field(string name, Transform parent, string label, float y, bool formatAsTime, bool withNewBest)
    {
        var go = Make(name, parent, 0, y);
        var field = go.AddComponent<AnimatedField>();
        field.formatAsTime = formatAsTime;
        field.animateText = true;
        field.label = Text(name.Replace("Field", "Label"), go.transform, label, -4).gameObject;
        field.field = Text(name.Replace("Field", "Value"), go.transform, "", 4).gameObject;
        if (withNewBest)
        {
            field.newBest = Make(name.Replace("Field", "NewBest"), go.transform, 8);
            field.newBest.AddComponent<AlphaGroup>();
            field.newBest.AddComponent<TextMesh>().text = "NEW BEST!";
        }
        return field;
    }

    /// <summary>
    /// The Tut root, its swipe hint and its thumb all start inactive, while the maze starts active.
    /// </summary>
    static void BuildTutorial(Game game)
    {
        var tut = Inactive(Make("Tut"));
        game.tut = tut.AddComponent<Tut>();
        game.tut.swipe = Inactive(Make("Swipe", tut.transform));
        game.tut.swipe.AddComponent<AlphaGroup>();
        Text("SwipeHint", game.tut.swipe.transform, "SWIPE");
        game.tut.thumb = Inactive(Make("Thumb", tut.transform));
        game.tut.thumb.AddComponent<AlphaGroup>();
        game.tut.thumb.AddComponent<SpriteRenderer>();

        // The runner starts at (2.5, -98) heading up; the maze leads up, right past x = 12, then up
        // past y = -76.
        var maze = Make("TutMaze");
        maze.AddComponent<AlphaGroup>();
        game.tutMaze = maze.AddComponent<TutMaze>();
        // Walls are centered on the given point: Left and Right run along x −2 and x 20 from y
        // −102 to −68, and Middle runs along x 8 from y −86 to −74.
        Wall("Left", maze.transform, -2, -85, 1, 34);
        Wall("Right", maze.transform, 20, -85, 1, 34);
        Wall("Middle", maze.transform, 8, -80, 1, 12);
        // BottomLeft spans x −2 to 4 and BottomRight spans x 8 to 20, both at y −101, leaving a
        // gap from 4 to 8. Bottom spans −2 to 20 and starts inactive, so activating it closes that
        // gap.
        game.tutMaze.bottomLeft = Wall("BottomLeft", maze.transform, 1, -101, 6, 1);
        game.tutMaze.bottomRight = Wall("BottomRight", maze.transform, 14, -101, 12, 1);
        game.tutMaze.bottom = Inactive(Wall("Bottom", maze.transform, 9, -101, 22, 1));
    }

    /// <summary>
    /// A solid box on the Environment layer, centered on (x, y); width and height set the collider
    /// size, not the scale.
    /// </summary>
    static GameObject Wall(string name, Transform parent, float x, float y, float width, float height)
    {
        var go = Make(name, parent, x, y, Layers.Environment);
        Box(go, width, height, false);
        return go;
    }

    static void BuildTown(Game game)
    {
        // Each building is an 8 by 8 solid wall under the fire starter with an inactive Fire
        // child; for example, the one at (−10, 5) covers x −14 to −6 and y 1 to 9.
        var fireStarter = Make("Buildings").AddComponent<BuildingFireStarter>();
        fireStarter.percentage = 0.75f;
        fireStarter.fireSound = Sound("Fire");
        fireStarter.fireMixer = new AudioMixerGroup();
        fireStarter.scorchPrefab = Stain("Scorch");
        foreach (var spot in new[] { new Vector2(-10, 5), new Vector2(10, 35), new Vector2(-20, -30), new Vector2(45, -5) })
        {
            var building = Wall("Building", fireStarter.transform, spot.x, spot.y, 8, 8);
            building.AddComponent<Building>();
            Inactive(Make("Fire", building.transform)).AddComponent<SpriteRenderer>();
        }
        game.fireStarter = fireStarter;

        // The pickups come last because BuildPickups may change game.player; the hazards get no
        // field on Game.
        game.followerSpawner = BuildFollowerSpawner();
        game.carSpawner = BuildCarSpawner();
        BuildHazards();
        BuildPickups(game);
    }

    static Spawner BuildFollowerSpawner()
    {
        var spawner = Make("FollowerSpawner").AddComponent<SafeSpawner>();
        // Rect takes its minimum corner first, so this covers x −70 to 70 and y −110 to 70; the
        // pickup spawner uses the same area.
        spawner.spawnRect = new Rect(-70, -110, 140, 180);
        spawner.minDistanceFromPlayer = 18;
        spawner.maxDistanceFromPlayer = 26;
        spawner.minDistanceFromPlayerAtStart = 18;
        spawner.maxDistanceFromPlayerAtStart = 24;
        spawner.countAtStart = 3;
        spawner.interval = 2;

        // The follower template sits on the Follower layer under _prefabs. Its look is split
        // across six child renderers, and its Animator goes on the Body child.
        var go = Make("Follower", _prefabs, 0, 0, Layers.Follower);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        go.AddComponent<Killable>();
        var follow = go.AddComponent<RigidbodyFollow>();
        follow.speed = 4;
        follow.speedVariance = 1;
        go.AddComponent<FollowsAtDistance>().seeDistance = 10;
        var kill = go.AddComponent<KillOnContact>();
        kill.killType = KillType.Follower;
        kill.killableLayers = new[] { Killable(Layers.Player, "Runner") };
        go.AddComponent<DestroyAtDisanceFromPlayer>().distance = 60;
        var sprite = go.AddComponent<FollowerSprite>();
        // Three color sets: the first keeps the Colors defaults, the second changes only the body,
        // and the third changes the body and feet.
        sprite.colorses = new[] { new FollowerSprite.Colors(), new FollowerSprite.Colors { body = Color.red }, new FollowerSprite.Colors { body = Color.blue, feet = Color.black } };
        sprite.head = Make("Head", go.transform).AddComponent<SpriteRenderer>();
        sprite.body = Make("Body", go.transform).AddComponent<SpriteRenderer>();
        sprite.leftHand = Make("LeftHand", go.transform).AddComponent<SpriteRenderer>();
        sprite.rightHand = Make("RightHand", go.transform).AddComponent<SpriteRenderer>();
        sprite.leftFoot = Make("LeftFoot", go.transform).AddComponent<SpriteRenderer>();
        sprite.rightFoot = Make("RightFoot", go.transform).AddComponent<SpriteRenderer>();
        var follower = go.AddComponent<Follower>();
        follower.animator = sprite.body.gameObject.AddComponent<Animator>();
        follower.fire = Inactive(Make("Fire", go.transform));
        follower.tackleRadius = 1.2f;
        spawner.prefab = go;
        return spawner;
    }

    static Spawner BuildCarSpawner()
    {
        var spawner = Make("CarSpawner").AddComponent<CarSpawner>();
        spawner.minDistanceFromPlayer = 25;
        spawner.maxDistanceFromPlayer = 45;
        spawner.minDistanceFromPlayerAtStart = 20;
        spawner.maxDistanceFromPlayerAtStart = 40;
        spawner.layersToNotSpawnOn = Mask(Layers.Car);
        spawner.countAtStart = 2;
        spawner.interval = 3;

        // A crossing of two two-lane roads at (30, 20), its lights cycling.
        Lane("LaneEast", spawner.transform, 0, 18, 160, 1, Car.Direction.East);
        // Lanes are triggers on the Road layer: east and west run at y 18 and y 22 across x −80 to
        // 80, and north and south run at x 32 and x 28 across y −120 to 80.
        Lane("LaneWest", spawner.transform, 0, 22, 160, 1, Car.Direction.West);
        Lane("LaneNorth", spawner.transform, 32, -20, 1, 200, Car.Direction.North);
        Lane("LaneSouth", spawner.transform, 28, -20, 1, 200, Car.Direction.South);
        // The 8 by 8 crossing trigger spans x 26 to 34 and y 16 to 24, so it covers all four
        // points where lanes meet: (28, 18), (28, 22), (32, 18) and (32, 22).
        var crossing = Make("Intersection", null, 30, 20, Layers.Road);
        Box(crossing, 8, 8, true);
        var intersection = crossing.AddComponent<TrafficIntersection>();
        intersection.north = intersection.south = intersection.east = intersection.west = true;

        spawner.prefab = BuildCar();
        return spawner;
    }

    /// <summary>
    /// A lane's size comes from its scale: a BoxCollider2D added with no sprite present defaults to
    /// 1 by 1, so a scale of (160, 1) gives a 160 by 1 trigger.
    /// </summary>
    static void Lane(string name, Transform parent, float x, float y, float width, float height, Car.Direction direction)
    {
        var go = Make(name, parent, x, y, Layers.Road);
        go.transform.localScale = new Vector3(width, height, 1);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<CarSpawnZone>().direction = direction;
    }

    /// <summary>
    /// A kinematic body with a 2 by 4 trigger, taller than it is wide; the exhaust child at (0, −2)
    /// sits on the lower edge of the box.
    /// </summary>
    static GameObject BuildCar()
    {
        var go = Make("Car", _prefabs, 0, 0, Layers.Car);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(go, 2, 4, true);
        var car = go.AddComponent<Car>();
        car.speed = 8;
        car.exhaust = Make("Exhaust", go.transform, 0, -2).AddComponent<ParticleSystem>();
        car.exhaust.loop = true;
        var kill = go.AddComponent<KillOnContactIfMoving>();
        kill.killType = KillType.Car;
        // Cars kill runners and followers alike, with a separate pair of effect templates for
        // each.
        kill.killableLayers = new[] { Killable(Layers.Player, "RunnerCar"), Killable(Layers.Follower, "FollowerCar") };
        var sprite = go.AddComponent<CarSprite>();
        sprite.colors = new[] { Color.red, Color.blue, Color.white };
        sprite.bottomSprite = Make("Bottom", go.transform).AddComponent<SpriteRenderer>();
        sprite.tintSprite = Make("Tint", go.transform).AddComponent<SpriteRenderer>();
        sprite.topSprite = Make("Top", go.transform).AddComponent<SpriteRenderer>();
        // One sprite pack per Car.Direction value, each holding three empty sprites named after
        // the direction, such as NorthBottom.
        sprite.spritePacks = Array.ConvertAll((Car.Direction[])Enum.GetValues(typeof(Car.Direction)), direction => new CarSprite.DirectionalSpritePack
        {
            direction = direction,
            bottomSprite = new Sprite { name = direction + "Bottom" },
            tintSprite = new Sprite { name = direction + "Tint" },
            topSprite = new Sprite { name = direction + "Top" }
        });
        // Both AudioSources go on the car itself; nothing here assigns either of them to CarSound.
        go.AddComponent<AudioSource>();
        go.AddComponent<AudioSource>();
        var sound = go.AddComponent<CarSound>();
        sound.idleSound = Sound("CarIdle");
        sound.movingSound = Sound("CarMoving");
        sound.hornSounds = new[] { Sound("Horn") };
        sound.playRadius = 20;
        sound.honkRadius = 8;
        sound.honkInterval = 4;
        go.AddComponent<DestroyAtDisanceFromPlayer>().distance = 70;
        return go;
    }

    /// <summary>
    /// The dog, pond and hole are made without a layer, so they stay on the default layer. The dog
    /// carries both Wander at speed 2 and RigidbodyFollow at speed 7.
    /// </summary>
    static void BuildHazards()
    {
        var dog = Make("Dog", null, DogPosition.x, DogPosition.y);
        dog.AddComponent<Rigidbody2D>();
        dog.AddComponent<CircleCollider2D>().radius = 0.5f;
        dog.AddComponent<AudioSource>();
        var wander = dog.AddComponent<Wander>();
        wander.speed = 2;
        wander.turnSpeed = 180;
        dog.AddComponent<RigidbodyFollow>().speed = 7;
        var bite = dog.AddComponent<KillOnContact>();
        bite.killType = KillType.Dog;
        bite.killableLayers = new[] { Killable(Layers.Player, "RunnerDog"), Killable(Layers.Follower, "FollowerDog") };
        var behaviour = dog.AddComponent<Dog>();
        behaviour.chasePlayerDistance = 12;
        behaviour.chaseFollowerDistance = 10;
        behaviour.chaseFollowerChance = 0.5f;
        behaviour.barkSounds = new[] { Sound("Bark") };
        behaviour.barkInterval = 2;

        // The 8 by 6 pond trigger spans x 11 to 19 and y −23 to −17. Runners and followers both
        // get the Splash effect, each from its own template.
        var pond = Make("Pond", null, PondPosition.x, PondPosition.y);
        Box(pond, 8, 6, true);
        var drown = pond.AddComponent<KillOnContact>();
        drown.killType = KillType.Drowning;
        drown.killableLayers = new[] { Killable(Layers.Player, "Splash"), Killable(Layers.Follower, "Splash") };
        var ambience = Make("PondSound", pond.transform);
        var loop = ambience.AddComponent<PlaySoundIfNearLayer>();
        // This takes the layer name as a string rather than a mask; the AudioSource it plays sits
        // on the same child.
        loop.layer = Layers.Player;
        loop.soundRadius = 10;
        loop.audioSource = ambience.AddComponent<AudioSource>();
        loop.audioSource.clip = Clip("Ducks");

        // The 3 by 3 hole trigger spans x −31.5 to −28.5 and y −61.5 to −58.5.
        var hole = Make("Hole", null, HolePosition.x, HolePosition.y);
        Box(hole, 3, 3, true);
        var fall = hole.AddComponent<KillOnContact>();
        fall.killType = KillType.Hole;
        fall.killableLayers = new[] { Killable(Layers.Player, "Fall"), Killable(Layers.Follower, "Fall") };
    }

    static void BuildPickups(Game game)
    {
        // Nothing else in this file reads invincibility, so it must be set before Build, and a
        // later change only affects the next build. In star mode the runner also gets
        // Invincibility and the template has no EnergyPickup; otherwise each Energy pickup is
        // worth 4.
        var name = invincibility ? "Star" : "Energy";
        SafeSpawner spawner;
        if (invincibility)
        {
            game.player.gameObject.AddComponent<Invincibility>();
            spawner = Make("InvincibilitySpawner").AddComponent<InvincibilitySpawner>();
        }
        else spawner = Make("EnergySpawner").AddComponent<EnergySpawner>();
        spawner.spawnRect = new Rect(-70, -110, 140, 180);
        // The chained assignments give the same 10 to 25 range for the starting spawns and the
        // later ones.
        spawner.minDistanceFromPlayer = spawner.minDistanceFromPlayerAtStart = 10;
        spawner.maxDistanceFromPlayer = spawner.maxDistanceFromPlayerAtStart = 25;
        spawner.prefab = Make(name, _prefabs, 0, 0, Layers.Collectable);
        spawner.prefab.AddComponent<CircleCollider2D>().isTrigger = true;
        if (!invincibility) spawner.prefab.AddComponent<EnergyPickup>().amount = 4;
        spawner.prefab.AddComponent<SpriteRenderer>();
        // Three copies are placed at fixed spots as active root objects; each Vector2 spot becomes
        // a position with z = 0.
        foreach (var spot in new[] { new Vector2(0, 8), new Vector2(18, -46), new Vector2(-8, -20) })
            UnityEngine.Object.Instantiate(spawner.prefab, spot, Quaternion.identity);
    }
}
