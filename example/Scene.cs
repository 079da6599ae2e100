// The scene Unity would load: every object the scripts reach, named as they expect, with the
// inspector's values. Three cameras: "Main Camera" (layer 0: patchwork, title background), the GUI
// camera (layer 8: buttons, texts, sprites; 100 pixels a unit at 768 pixels high) and the puzzle
// camera (layer 9: the jigsaw board).
using UnityEngine;

public static class Scene {
  /// <summary>
  /// Cam gives each camera a one-layer culling mask, so layer 8 objects are drawn only by the GUI
  /// camera and layer 9 objects only by the puzzle camera; Program.CameraOf picks cameras by the
  /// same mask test.
  /// </summary>
  public const int GuiLayer = 8, PuzzleLayer = 9;
  /// <summary>
  /// Build sets these before the helpers read them: Text copies font, and Button and Anchor copy
  /// gui. A Button built before the GUI camera existed would get a null camera. Build reassigns
  /// both on every call.
  /// </summary>
  static Camera gui;
  static tk2dFont font;

  /// <summary>
  /// A child copies its parent's layer once, at creation. A root keeps its layer unless the caller
  /// sets it, as Cam, the board and the piece template do. With no parent, the local position is
  /// the world position.
  /// </summary>
  static GameObject Make(string name, Transform parent, float x, float y, float z, bool active) {
    GameObject o = new GameObject(name);
    if(parent != null) {
      o.layer = parent.gameObject.layer;
      o.transform.parent = parent;
    }
    o.transform.localPosition = new Vector3(x, y, z);
    o.active = active;
    return o;
  }

  /// <summary>
  /// Group roots go on the GUI layer so that every child made through Make copies layer 8 and is
  /// drawn by the GUI camera.
  /// </summary>
  static Transform Group(string name) {
    GameObject o = new GameObject(name);
    o.layer = GuiLayer;
    return o.transform;
  }

  /// <summary>
  /// Texts start inactive, use fonts[0] (FontLatin) and take their layer from the parent.
  /// </summary>
  static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text) {
    tk2dTextMesh t = Make(name, parent, x, y, 0f, false).AddComponent<tk2dTextMesh>();
    t.text = text;
    t.font = font;
    return t;
  }

  /// <summary>
  /// Returns the same text mesh, so it can wrap a Text call inline.
  /// </summary>
  static tk2dTextMesh Slide(tk2dTextMesh t) {
    t.gameObject.AddComponent<SlideSuccessItemScript>();
    return t;
  }

  /// <summary>
  /// Sprites start inactive; names holds every sprite the object may show, as the achievement pop's
  /// two do.
  /// </summary>
  static tk2dSprite Sprite(string name, Transform parent, float x, float y, params string[] names) {
    tk2dSprite s = Make(name, parent, x, y, 0f, false).AddComponent<tk2dSprite>();
    s.spriteNames = names;
    return s;
  }

  // A button Button<what>: collider, label (none when label is null), ButtonScript sending
  // message (Pressed<what> by default) to target (the parent by default).
  static GameObject Button(string what, Transform parent, float x, float y, string label, GameObject target = null, string message = null) {
    // With a label, the button is the text object itself, so its words show; with a null label it
    // is a bare object. Both start inactive.
    GameObject b = label == null ? Make("Button" + what, parent, x, y, 0f, false) : Text("Button" + what, parent, x, y, label).gameObject;
    // At the GUI camera's 100 pixels per unit, this 2 by 0.5 unit collider covers 200 by 50 pixels
    // before the object's own scale.
    b.AddComponent<BoxCollider>().size = new Vector3(2f, 0.5f, 1f);
    ButtonScript s = b.AddComponent<ButtonScript>();
    // gui is assigned right after the main camera is built, and every Button call comes after
    // that.
    s.guiCamera = gui;
    // The parent is read only when no target is given, so a call with a null parent must pass a
    // target; every call here passes a group.
    s.target = target ?? parent.gameObject;
    // For example, Button("Play", title, ...) gives an object named ButtonPlay that sends
    // PressedPlay to GroupTitle.
    s.message = message ?? "Pressed" + what;
    return b;
  }

  /// <summary>
  /// Returns the object it was given, so calls can wrap Button and assign the result straight to a
  /// field. The offset is in units: at 100 pixels per unit, 1.2 is 120 pixels.
  /// </summary>
  static GameObject Anchor(GameObject o, ScreenAnchorScript.Anchor anchor, float x, float y) {
    ScreenAnchorScript a = o.AddComponent<ScreenAnchorScript>();
    a.overrideCamera = gui;
    a.anchor = anchor;
    a.worldOffset = new Vector2(x, y);
    return o;
  }

  /// <summary>
  /// The mesh filter starts empty; while it has no vertices, Program.Centre falls back to the
  /// transform position.
  /// </summary>
  static GameObject Mesh(string name, Transform parent, float x, float y, float z, bool active) {
    GameObject o = Make(name, parent, x, y, z, active);
    o.AddComponent<MeshFilter>();
    o.AddComponent<MeshRenderer>();
    return o;
  }

  static GameObject Quad(string name, Transform parent, float x, float y, float z, float size, bool active) {
    GameObject o = Mesh(name, parent, x, y, z, active);
    o.AddComponent<CreateQuadMesh>().size = size;
    return o;
  }

  static ParticleSystem Particle(string name, Transform parent, float x, float y, bool active) {
    return Make(name, parent, x, y, 0f, active).AddComponent<ParticleSystem>();
  }

  /// <summary>
  /// Cameras are roots at z -10. orthographicSize is half the view height, so 3.84 gives 7.68 units
  /// over 768 pixels (100 pixels per unit), and the main camera's 3.2 gives 120 pixels per unit.
  /// </summary>
  static Camera Cam(string name, float size, int layer, bool active) {
    Camera c = Make(name, null, 0f, 0f, -10f, active).AddComponent<Camera>();
    // This is needed because Make leaves a root's layer alone.
    c.gameObject.layer = layer;
    c.orthographicSize = size;
    c.cullingMask = 1 << layer;
    return c;
  }

  static AudioClip Clip(string name) {
    return new AudioClip { name = name };
  }

  static FlowControllerScript.PatchworkUnlockInfo Info(string name, int pieces, int toFind, params Color[] colors) {
    // Every patchwork gets the same 2048 by 2048 size; colors takes any number of colours, two or
    // three here.
    return new FlowControllerScript.PatchworkUnlockInfo { patchworkName = name, puzzlePieces = pieces, toFind = toFind, size = new Vector2(2048f, 2048f), color = colors };
  }

  static SaveDataScript.Achievement Achievement(string name, string spriteName, string languageKey, int target) {
    return new SaveDataScript.Achievement { name = name, spriteName = spriteName, languageKey = languageKey, target = target };
  }

  /// <summary>Builds the scene (after Engine.Reset) and returns GroupGlobal.</summary>
  public static GameObject Build() {
    // Five fonts in a fixed order; FontCacheScript receives all of them, while Text uses only the
    // first.
    tk2dFont[] fonts = new tk2dFont[5];
    string[] fontNames = { "FontLatin", "FontCyrillic", "FontJapanese", "FontChinese", "FontKorean" };
    for(int i = 0; i < 5; i++) {
      fonts[i] = new tk2dFont { name = fontNames[i] };
    }
    font = fonts[0];

    // GroupGlobal first, so its SetTargetFramerateScript sets the resolution before the anchors read it.
    GameObject global = new GameObject("GroupGlobal");
    FlowControllerScript flow = global.AddComponent<FlowControllerScript>();
    SaveDataScript save = global.AddComponent<SaveDataScript>();
    global.AddComponent<FontCacheScript>().fonts = fonts;
    global.AddComponent<SetTargetFramerateScript>();
    // Four entries, in the same order as the title pictures' names and as many as the patchwork
    // tiles.
    flow.patchworkUnlockOrder = new FlowControllerScript.PatchworkUnlockInfo[] {
      Info("garden", 0, 6, new Color(0.2f, 0.45f, 0.2f), new Color(0.35f, 0.3f, 0.15f)),
      Info("kitchen", 0, 6, new Color(0.5f, 0.35f, 0.2f), new Color(0.6f, 0.55f, 0.45f), new Color(0.3f, 0.2f, 0.2f)),
      Info("harbour", 4, 6, new Color(0.15f, 0.3f, 0.5f), new Color(0.4f, 0.45f, 0.5f)),
      Info("final", 9, 8, new Color(0.3f, 0.2f, 0.4f), new Color(0.1f, 0.1f, 0.2f))
    };
    // The achievements loop further down reads the first two entries and builds one button for
    // each, so this array needs at least two.
    save.achievements = new SaveDataScript.Achievement[] {
      Achievement("ObjectsFound", "ach-objects", "OBJECTSFOUND", 20),
      Achievement("PatchworksUnlocked", "ach-patchworks", "PATCHWORKS", 3)
    };

    // The world: star background, title background with one picture a patchwork, patchwork tiles.
    GameObject star = Quad("StarBackground", null, 0f, 0f, 10f, 40f, true);
    Camera main = Cam("Main Camera", 3.2f, 0, true);
    // Camera.main finds the camera by this tag; Program's tap and Show commands rely on it.
    main.tag = "MainCamera";
    // The mask covers layer 0 only, the same value Cam already derived from layer 0.
    main.cullingMask = 1;
    main.backgroundColor = new Color(0.12f, 0.1f, 0.3f);
    main.gameObject.AddComponent<CameraDragScript>().starBackground = star;
    main.gameObject.AddComponent<RotateTitleScript>();
    main.gameObject.AddComponent<ClickInputScript>();
    // Assigned here, before any Button or Anchor call reads gui.
    gui = Cam("GUI Camera", 3.84f, GuiLayer, true);
    // The puzzle camera starts inactive, so Program.CameraOf finds no camera for layer 9 objects
    // until the camera is activated.
    Camera puzzleCamera = Cam("Puzzle Camera", 3.84f, PuzzleLayer, false);
    puzzleCamera.gameObject.AddComponent<RotatePuzzleCameraScript>().mainCamera = main.transform;

    // At z 1 it lies between the star background at z 10 and the tiles at z 0, all on layer 0 and
    // seen by the main camera.
    GameObject background = Quad("TitleBackground", null, 0f, 0f, 1f, 20f, true);
    SlideTitleBackgroundScript titleBackground = background.AddComponent<SlideTitleBackgroundScript>();
    string[] names = { "garden", "kitchen", "harbour", "final" };
    // Each picture takes a triple of x, y and turn in degrees: picture 1 (kitchen) sits at (10,
    // 6), turned -20.
    float[] place = { -9f, 8f, 15f, 10f, 6f, -20f, -8f, -9f, -10f, 8f, -8f, 5f };
    for(int i = 0; i < 4; i++) {
      // A picture is 6.4 units wide like the patchwork, shown a quarter size on the background.
      GameObject picture = Quad("object-" + names[i], background.transform, place[i * 3], place[i * 3 + 1], -0.1f, 3.2f, false);
      picture.transform.localRotation = Quaternion.Euler(0f, 0f, place[i * 3 + 2]);
      picture.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
      picture.AddComponent<TitleObjectScript>();
    }
    // Four inactive tile meshes with ids 0 to 3; as roots they stay on layer 0 for the main
    // camera, and both game scripts get this same array.
    GameObject[] tiles = new GameObject[4];
    for(int i = 0; i < 4; i++) {
      tiles[i] = Mesh("Patchwork" + i, null, 0f, 0f, 0f, false);
      tiles[i].AddComponent<PatchworkMeshX4Script>().id = i;
    }
    GameObject hintMark = Quad("HintMark", null, 0f, 0f, -1f, 0.5f, false);
    hintMark.AddComponent<HintScript>();
    // The found-object particle carries its own AudioSource, and FoundObjectAudioScript gets one
    // found clip plus a separate final clip.
    ParticleSystem found = Particle("FoundObjectParticle", null, 0f, 0f, false);
    found.gameObject.AddComponent<AudioSource>();
    FoundObjectAudioScript foundAudio = found.gameObject.AddComponent<FoundObjectAudioScript>();
    foundAudio.groupGlobal = global.transform;
    foundAudio.found = new AudioClip[] { Clip("found") };
    foundAudio.foundFinal = Clip("found-final");
    // The list particle is tagged FoundParticle, handed to Engine.Prefab, and later given to
    // PatchworkInstantiateScript as its template.
    ParticleSystem listParticle = Particle("ListObjectParticle", null, 0f, 0f, true);
    listParticle.gameObject.tag = "FoundParticle";
    Engine.Prefab(listParticle.gameObject);

    // Sound.
    GameObject music = Make("MusicSource", null, 0f, 0f, 0f, true);
    // The flow controller and MusicScript share this one AudioSource.
    flow.musicSource = music.AddComponent<AudioSource>();
    MusicScript musicScript = music.AddComponent<MusicScript>();
    musicScript.themeMusic = Clip("theme");
    musicScript.gameplayMusic = Clip("gameplay");
    musicScript.puzzleMusic = Clip("puzzle");
    musicScript.jigsawMusic = Clip("jigsaw");
    musicScript.successMusic = Clip("success");
    // This AudioSource is later also given to PatchworkInstantiateScript.
    GameObject speech = Make("SpeechSource", null, 0f, 0f, 0f, true);
    AudioSource speechSource = speech.AddComponent<AudioSource>();
    speech.AddComponent<SpeechScript>().groupGlobal = global.transform;

    // Title.
    Transform title = Group("GroupTitle");
    GroupTitleControllerScript titleScript = title.gameObject.AddComponent<GroupTitleControllerScript>();
    titleScript.groupGlobal = global.transform;
    titleScript.logo = Sprite("Logo", title, 0f, 2.4f, "logo").gameObject;
    // One text object is shared: SaveDataScript holds it as progressText and the title script
    // holds it as textProgress.
    save.progressText = Text("TextProgress", title, 0f, 1.5f, "");
    titleScript.textProgress = save.progressText.gameObject;
    // Title buttons run down the centre 0.7 units (70 pixels) apart, each sending Pressed plus its
    // name to GroupTitle.
    titleScript.buttonPlay = Button("Play", title, 0f, 0.5f, "Play");
    titleScript.buttonJigsaw = Button("Jigsaw", title, 0f, -0.2f, "Jigsaw");
    titleScript.buttonOptions = Button("Options", title, 0f, -0.9f, "Options");
    titleScript.buttonAchievements = Button("Achievements", title, 0f, -1.6f, "Achievements");
    titleScript.buttonPlayer = Button("Player", title, 0f, -2.3f, "Player");
    titleScript.titleBackground = titleBackground;

    // Game: the object list (upper left), the speed timer, zoom/hint/back buttons along the bottom.
    Transform game = Group("GroupGame");
    PatchworkInstantiateScript patchwork = game.gameObject.AddComponent<PatchworkInstantiateScript>();
    GroupGameControllerScript gameScript = game.gameObject.AddComponent<GroupGameControllerScript>();
    tk2dTextMesh list = Text("ObjectList", game, 0f, 0f, "");
    // The collider is added to the list after Anchor returns it; PatchworkInstantiateScript
    // fetches it with GetComponent further down, so it must exist first.
    Anchor(list.gameObject, ScreenAnchorScript.Anchor.UpperLeft, 0.3f, -0.3f).AddComponent<BoxCollider>();
    ObjectListScript listScript = list.gameObject.AddComponent<ObjectListScript>();
    listScript.lineHeight = 0.3f;
    listScript.width = 2.5f;
    // An offset of 0.02 units is 2 pixels right and down; as a child, the shadow follows the list.
    tk2dTextMesh listShadow = Text("ObjectListShadow", list.transform, 0.02f, -0.02f, "");
    listShadow.color = Color.black;
    tk2dTextMesh timer = Text("Timer", game, 0f, 0f, "");
    Anchor(timer.gameObject, ScreenAnchorScript.Anchor.UpperCenter, 0f, -0.3f);
    tk2dTextMesh timerShadow = Text("TimerShadow", timer.transform, 0.02f, -0.02f, "");
    timerShadow.color = Color.black;
    GameObject mistake = Make("Mistake", game, 0f, 0f, 0f, false);
    // A root, so Make gives it no layer; it is moved to the GUI layer by hand, made active, handed
    // to Engine.Prefab and then given to MistakeScript as its template.
    GameObject mistakeMark = Sprite("MistakeMark", null, 0f, 0f, "mistake").gameObject;
    mistakeMark.layer = GuiLayer;
    mistakeMark.active = true;
    Engine.Prefab(mistakeMark);
    mistake.AddComponent<MistakeScript>().mistakePrefab = mistakeMark.transform;
    // Zoom goes to the main camera object as Zoom; Hint and Back go to GroupGame as Hint and
    // QuitGame.
    gameScript.buttonZoom = Anchor(Button("Zoom", game, 0f, 0f, "Zoom", main.gameObject, "Zoom"), ScreenAnchorScript.Anchor.LowerLeft, 1.2f, 0.4f);
    gameScript.buttonHint = Anchor(Button("Hint", game, 0f, 0f, "Hint", null, "Hint"), ScreenAnchorScript.Anchor.LowerLeft, 3.4f, 0.4f);
    gameScript.buttonBack = Anchor(Button("Back", game, 0f, 0f, "Back", null, "QuitGame"), ScreenAnchorScript.Anchor.LowerRight, -1.2f, 0.4f);
    gameScript.objectList = list.gameObject;
    gameScript.timer = timer.gameObject;
    // Chained assignments give both game scripts the same hint, tile and mistake objects.
    gameScript.hintObject = patchwork.hintObject = hintMark;
    gameScript.patchworkMeshX4Objects = patchwork.patchworkMeshX4Objects = tiles;
    gameScript.mistakeObject = patchwork.mistakeObject = mistake;
    gameScript.foundObjectParticle = found.gameObject;
    patchwork.objectGUIListTextMesh = list;
    patchwork.objectGUIListShadowTextMesh = listShadow;
    patchwork.timerTextMesh = timer;
    patchwork.timerShadowTextMesh = timerShadow;
    patchwork.speedStageTimerInSeconds = 90;
    patchwork.foundObjectParticle = found;
    patchwork.objectListCollider = list.GetComponent<BoxCollider>();
    patchwork.listObjectParticlePrefab = listParticle.transform;
    patchwork.groupGlobal = global.transform;
    patchwork.speechSource = speechSource;
    patchwork.guiCamera = gui;
    flow.loadingText = Text("LoadingText", game, 0f, 0f, "Loading...").gameObject;

    // Success: result items sliding on, fireworks, next round or jigsaw.
    Transform success = Group("GroupSuccess");
    GroupSuccessControllerScript successScript = success.gameObject.AddComponent<GroupSuccessControllerScript>();
    successScript.groupGlobal = global.transform;
    successScript.patchworkInstantiateScript = patchwork;
    // Result items stack at y 2, 1, 0.4 and -0.2, each carrying SlideSuccessItemScript.
    successScript.textResult = Slide(Text("TextResult", success, 0f, 2f, ""));
    successScript.textTime = Slide(Text("TextTime", success, 0f, 1f, ""));
    successScript.textMistakes = Slide(Text("TextMistakes", success, 0f, 0.4f, ""));
    successScript.textHints = Slide(Text("TextHints", success, 0f, -0.2f, ""));
    successScript.fireworks = Particle("Fireworks", success, 0f, 1f, false).gameObject;
    successScript.fireworks.AddComponent<FireworksParticleScript>();
    // Two objects are named ButtonJigsaw, here and on the title, and Program.Press clicks the
    // first active one it finds; the same holds for ButtonOK and ButtonBack.
    successScript.buttonNext = Button("Next", success, 1.5f, -2.5f, "Next");
    successScript.buttonJigsaw = Button("Jigsaw", success, -1.5f, -2.5f, "Jigsaw");

    // Options; the sound switch's text is a child of its button.
    Transform options = Group("GroupOptions");
    GroupOptionsControllerScript optionsScript = options.gameObject.AddComponent<GroupOptionsControllerScript>();
    optionsScript.groupGlobal = global.transform;
    // With no label, buttonSfx is a bare collider object; TextSfx, made as its child, copies layer
    // 8 from it and sits at its centre.
    optionsScript.buttonSfx = Button("Sfx", options, 0f, 1.2f, null);
    optionsScript.textSfx = Text("TextSfx", optionsScript.buttonSfx.transform, 0f, 0f, "");
    optionsScript.buttonLanguage = Button("Language", options, 0f, 0.4f, "Language");
    optionsScript.buttonCredits = Button("Credits", options, 0f, -0.4f, "Credits");
    optionsScript.buttonOK = Button("OK", options, 0f, -2f, "OK");

    // Language: twelve buttons, three a row, each sending its code.
    Transform language = Group("GroupLanguage");
    GroupLanguageControllerScript languageScript = language.gameObject.AddComponent<GroupLanguageControllerScript>();
    languageScript.groupGlobal = global.transform;
    languageScript.textHeader = Text("TextLanguage", language, 0f, 3f, "Language").gameObject;
    string[] codes = { "EN", "FR", "ES", "DE", "IT", "NL", "ZH", "JA", "KO", "RU", "PL", "PT" };
    string[] native = { "English", "Français", "Español", "Deutsch", "Italiano", "Nederlands", "中文", "日本語", "한국어", "Русский", "Polski", "Português" };
    languageScript.buttonLanguage = new GameObject[12];
    for(int i = 0; i < 12; i++) {
      // Column i % 3 - 1 gives x of -2.4, 0 or 2.4, and row i / 3 gives y from 1.8 down to -0.9.
      // For example, JA (i = 7) lands at (0, 0). Each button sends its code to GroupLanguage.
      languageScript.buttonLanguage[i] = Button(codes[i], language, (i % 3 - 1) * 2.4f, 1.8f - (i / 3) * 0.9f, native[i], null, codes[i]);
    }

    // Players: each button's own text names it.
    Transform player = Group("GroupPlayer");
    GroupPlayerControllerScript playerScript = player.gameObject.AddComponent<GroupPlayerControllerScript>();
    playerScript.groupGlobal = global.transform;
    playerScript.buttonPlayer = new GameObject[3];
    for(int i = 0; i < 3; i++) {
      // Named ButtonPlayer1 to ButtonPlayer3 at y 1, 0 and -1, sending PressedPlayer1 to
      // PressedPlayer3; these names differ from the title's ButtonPlayer.
      playerScript.buttonPlayer[i] = Button("Player" + (i + 1), player, 0f, 1f - i, "Player " + (i + 1));
    }

    // Credits: a flat panel (SuccessMeshScript) opening sideways, text items, particles.
    Transform credits = Group("GroupCredits");
    GroupCreditsControllerScript creditsScript = credits.gameObject.AddComponent<GroupCreditsControllerScript>();
    creditsScript.groupGlobal = global.transform;
    creditsScript.creditsBackground = Make("CreditsBackground", credits, 0f, 0f, 1f, false);
    // The panel is a child of the inactive background, stretched three times in y, and
    // SuccessMeshScript is given a width of 2.8.
    GameObject panel = Mesh("CreditsPanel", creditsScript.creditsBackground.transform, 0f, 0f, 0f, false);
    panel.transform.localScale = new Vector3(1f, 3f, 1f);
    panel.AddComponent<SuccessMeshScript>().width = 2.8f;
    string[] lines = { "Patchwork", "A hidden-object game", "Made with Unity and 2D Toolkit", "Thank you for playing!" };
    creditsScript.creditsTextItem = new tk2dTextMesh[4];
    for(int i = 0; i < 4; i++) {
      // Credit lines sit 0.8 units apart, at y 2, 1.2, 0.4 and -0.4.
      creditsScript.creditsTextItem[i] = Slide(Text("TextCredits" + (i + 1), credits, 0f, 2f - i * 0.8f, lines[i]));
    }
    creditsScript.puzzleCompletionParticle = Particle("CreditsParticle", credits, 0f, 0f, false).gameObject;
    // This shares the lower-right anchor and offset with both Back buttons.
    creditsScript.buttonOK = Anchor(Button("OK", credits, 0f, 0f, "OK"), ScreenAnchorScript.Anchor.LowerRight, -1.2f, 0.4f);

    // Achievements: one button an achievement, its texts, OK with the leaderboard beside it.
    Transform achievements = Group("GroupAchievements");
    GroupAchievementsControllerScript achievementsScript = achievements.gameObject.AddComponent<GroupAchievementsControllerScript>();
    achievementsScript.groupGlobal = global.transform;
    achievementsScript.buttonOK = Button("OK", achievements, -1.2f, -2.6f, "OK");
    achievementsScript.buttonLeaderboard = Button("Leaderboard", achievements, 1.2f, -2.6f, "Leaderboard");
    achievementsScript.buttonAchievement = new GameObject[2];
    for(int i = 0; i < 2; i++) {
      SaveDataScript.Achievement a = save.achievements[i];
      // ButtonObjectsFound sits at x -1.2 and ButtonPatchworksUnlocked at 1.2, both unlabelled and
      // sending Pressed.
      GameObject b = Button(a.name, achievements, i * 2.4f - 1.2f, 1.8f, null, null, "Pressed");
      b.AddComponent<tk2dSprite>().spriteNames = new string[] { a.spriteName };
      // Replaces the default parent target with the button itself, so Pressed reaches the
      // AchievementButtonScript on the same object.
      b.GetComponent<ButtonScript>().target = b;
      AchievementButtonScript ab = b.AddComponent<AchievementButtonScript>();
      ab.achievementName = a.name;
      ab.groupGlobal = global.transform;
      ab.groupAchievements = achievementsScript;
      achievementsScript.buttonAchievement[i] = b;
    }
    // One-element arrays: a single title, description and progress text for the achievements
    // group.
    achievementsScript.textAchievementTitle = new tk2dTextMesh[] { Text("TextAchievementTitle", achievements, 0f, 0.7f, "") };
    achievementsScript.textAchievementDescription = new tk2dTextMesh[] { Text("TextAchievementDescription", achievements, 0f, 0.1f, "") };
    achievementsScript.textAchievementProgress = new tk2dTextMesh[] { Text("TextAchievementProgress", achievements, 0f, -0.5f, "") };

    // The achievement pop-up and its sound.
    Transform pop = Group("GroupAchievementPop");
    GroupAchievementPopControllerScript popScript = pop.gameObject.AddComponent<GroupAchievementPopControllerScript>();
    popScript.groupGlobal = global.transform;
    // Both achievement sprite names are listed, matching the two achievements' spriteName values.
    popScript.achievementSprite = Sprite("AchievementPop", pop, 0f, 3f, "ach-objects", "ach-patchworks");
    popScript.achievementParticle = Particle("AchievementParticle", pop, 0f, 3f, true);
    // AudioOneShot looks up the AudioSource on its own object, so both go on the pop group.
    pop.gameObject.AddComponent<AudioSource>();
    AudioOneShot oneShot = pop.gameObject.AddComponent<AudioOneShot>();
    oneShot.groupGlobal = global.transform;
    oneShot.achievementPop = Clip("achievement");
    // SaveDataScript holds the pop group, which is not passed to the flow controller.
    save.groupAchievementPop = pop;

    // Jigsaw pieces collected (upper right) and the won piece.
    Transform count = Group("GroupPuzzleCount");
    GroupPuzzleCountControllerScript countScript = count.gameObject.AddComponent<GroupPuzzleCountControllerScript>();
    countScript.groupGlobal = global.transform;
    // The icon sits 0.5 units from the right edge and 0.4 from the top; the count text goes 0.5
    // units below it.
    countScript.puzzleIcon = Anchor(Sprite("PuzzleIcon", count, 0f, 0f, "puzzle-piece").gameObject, ScreenAnchorScript.Anchor.UpperRight, -0.5f, -0.4f);
    countScript.puzzleIcon.AddComponent<FadeSpriteScript>();
    countScript.textCount = Text("TextPuzzleCount", count, 0f, 0f, "");
    Anchor(countScript.textCount.gameObject, ScreenAnchorScript.Anchor.UpperRight, -0.5f, -0.9f);
    countScript.bigPuzzle = Sprite("BigPuzzle", count, 0f, 0.5f, "puzzle-piece").gameObject;
    countScript.bigPuzzle.transform.localScale = new Vector3(3f, 3f, 1f);
    countScript.bigPuzzle.AddComponent<RotatePuzzlePiece>();

    // Jigsaw: the board seen by the puzzle camera, the piece template, the highlight.
    Transform puzzle = Group("GroupPuzzleGame");
    GroupPuzzleGameControllerScript puzzleScript = puzzle.gameObject.AddComponent<GroupPuzzleGameControllerScript>();
    puzzleScript.groupGlobal = global.transform;
    puzzleScript.puzzleCamera = puzzleCamera;
    puzzleScript.screenSize = 3f;
    // The board is a root, so its layer is set to 9 by hand; the highlight made under it copies
    // that layer.
    GameObject board = Make("Board", null, 0f, 0f, 0f, true);
    board.layer = PuzzleLayer;
    puzzleScript.board = board.transform;
    puzzleScript.highlightPiece = Mesh("Highlight", board.transform, 0f, 0f, -0.1f, false);
    puzzleScript.highlightPiece.AddComponent<PuzzleGameHighlightScript>();
    // The piece template's layer is also set by hand, and its script's guiCamera field gets the
    // puzzle camera, not gui.
    GameObject piece = Mesh("PiecePrefab", null, 0f, 0f, 0f, true);
    piece.layer = PuzzleLayer;
    Engine.Prefab(piece);
    PuzzleGamePieceScript pieceScript = piece.AddComponent<PuzzleGamePieceScript>();
    pieceScript.guiCamera = puzzleCamera;
    pieceScript.highlightPiece = puzzleScript.highlightPiece;
    puzzleScript.piecePrefab = piece.transform;
    puzzleScript.buttonBack = Anchor(Button("Back", puzzle, 0f, 0f, "Back"), ScreenAnchorScript.Anchor.LowerRight, -1.2f, 0.4f);
    // At y -3.3, Continue sits 0.54 units (54 pixels) above the bottom of the GUI view, whose
    // half-height is 3.84.
    puzzleScript.buttonSolved = Button("Solved", puzzle, 0f, -3.3f, "Continue");

    GameObject flash = Make("FlashScreen", null, 0f, 0f, 0f, false);
    flash.AddComponent<FlashScreenScript>();
    flow.flashScreenObject = flash;
    // The flow controller gets ten groups: every group built here except the achievement pop.
    flow.groupTitleObject = title.gameObject;
    flow.groupGameObject = game.gameObject;
    flow.groupSuccessObject = success.gameObject;
    flow.groupOptionsObject = options.gameObject;
    flow.groupLanguageObject = language.gameObject;
    flow.groupPlayerObject = player.gameObject;
    flow.groupCreditsObject = credits.gameObject;
    flow.groupAchievementsObject = achievements.gameObject;
    flow.groupPuzzleCountObject = count.gameObject;
    flow.groupPuzzleGameObject = puzzle.gameObject;
    return global;
  }
}
