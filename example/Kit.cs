/*
 * Builds a level scene in code. The constructor makes the tile materials, and Board lays the tiles
 * and records each one in the tiles dictionary, which the indexer reads. Every later placement
 * method looks up its tile through that indexer, so Board must run first. Interface creates the UI
 * and the systems and keeps them in fields. BattleField reads those fields and links every
 * GridObject present, so it has to come last, after Interface and after every unit and object has
 * been made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The builder parts that every level's scene shares: the board, units, objects, the UI and the
/// battlefield, laid out in code as the engine's editor would have them. Art and sound are blank.
/// </summary>
public class Kit
{
    /// <summary>Tiles by grid position (x, z).</summary>
    public readonly Dictionary<(int, int), GridField> tiles = new Dictionary<(int, int), GridField>();
    /// <summary>The battlefield's materials, in BattleField's order.</summary>
    public readonly Material[] materials;
    /// <summary>The context menu.</summary>
    public ContextMenu menu;
    /// <summary>The dialogue manager.</summary>
    public DialogueManager dialogue;
    /// <summary>The objective text.</summary>
    public Text objective;
    /// <summary>The camera mover.</summary>
    public CameraMovement cameraMovement;
    /// <summary>Parts the battlefield drives.</summary>
    public AudioController audio;
    /// <summary>
    /// These three fields are set by Interface and read only by BattleField, and they stay null
    /// until Interface has run.
    /// </summary>
    VisibilitySystem visibility;
    TurnOrderUI turnOrder;
    Moving moving;

    /// <summary>Starts a scene's kit.</summary>
    public Kit()
    {
        // The order of these names is the index order that BattleField uses to hand out
        // materials[0] to materials[7]. Entry 0, Standard, is also given to every tile through the
        // prefab.
        string[] names = { "Standard", "Moveable", "MoveableHover", "MoveableInfo", "Attack", "AttackHover", "AttackInfo", "InteractionInfo" };
        materials = new Material[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            materials[i] = new Material(names[i]);
        }
    }

    /// <summary>The tile at grid position x, z.</summary>
    public GridField this[int x, int z]
    {
        // The Dictionary indexer throws KeyNotFoundException for any position that Board did not
        // lay, for example x 9 on a 9-wide board.
        get { return tiles[(x, z)]; }
    }

    /// <summary>
    /// Lays the board with the project's FieldBuilderScript from one tile. Rows run from the top
    /// (highest z) down to z 0; a digit is a flat tile of that height, 'g' grass at height 0, '^' a
    /// slope from 0 at its -z edge up to 2 at its +z edge. Then AutoConnect and CalculateAttackRange.
    /// </summary>
    public void Board(params string[] rows)
    {
        // This one prefab, with its material, collider, GridField and FieldBuilderScript, is the
        // template that every tile on the board is built from.
        GameObject prefab = Engine.MakePrefab("Field");
        prefab.AddComponent<MeshRenderer>().material = materials[0];
        prefab.AddComponent<BoxCollider>();
        prefab.AddComponent<GridField>();
        prefab.AddComponent<FieldBuilderScript>();
        int depth = rows.Length;
        FieldBuilderScript rowStart = null;
        // z counts up from 0 while the rows are listed top first, so row z is rows[depth - 1 - z].
        // With 9 rows, z 0 reads rows[8], the last string.
        for (int z = 0; z < depth; z++)
        {
            string row = rows[depth - 1 - z];
            if (rowStart == null)
            {
                // Only the very first tile is instantiated directly, at the origin. Every other
                // tile is built outward from it by FieldBuilderScript.
                GameObject first = Object.Instantiate(prefab, new Vector3(0, Height(row[0]), 0), Quaternion.identity);
                first.name = "Field" + first.transform.position;
                rowStart = first.GetComponent<FieldBuilderScript>();
            }
            else
            {
                // Each later row starts by building a tile through BuildFieldUp on the previous
                // row's first tile, then follows that tile's FieldUp link to reach the new row
                // start.
                rowStart.BuildFieldUp(prefab, Height(row[0]));
                rowStart = rowStart.GetComponent<GridField>().FieldUp.GetComponent<FieldBuilderScript>();
            }
            FieldBuilderScript current = rowStart;
            for (int x = 0; x < row.Length; x++)
            {
                if (x > 0)
                {
                    // Within a row, each tile after the first is built through BuildFieldRight on
                    // the tile before it and is reached through that tile's FieldRight link.
                    current.BuildFieldRight(prefab, Height(row[x]));
                    current = current.GetComponent<GridField>().FieldRight.GetComponent<FieldBuilderScript>();
                }
                GridField field = current.GetComponent<GridField>();
                // Only 'g' marks grass, and Height('g') is 0, so map letters can only put grass at
                // height 0.
                field.grass = row[x] == 'g';
                if (row[x] == '^')
                {
                    // A '^' tile is built flat at Height('^') = 0. Setting topHeight to 2 and then
                    // calling calculateSlope turns it into the slope.
                    current.topHeight = 2;
                    current.calculateSlope();
                }
                tiles[(x, z)] = field;
            }
        }
        // AutoConnect and CalculateAttackRange run once, from the last row's first tile, after
        // every tile exists.
        rowStart.AutoConnect();
        rowStart.CalculateAttackRange();
    }

    static float Height(char c)
    {
        // A digit gives its numeric value, so '2' becomes 2 since '2' - '0' = 2. Any other
        // character, such as 'g' or '^', gives height 0.
        return char.IsDigit(c) ? c - '0' : 0;
    }

    /// <summary>Lets a climber move between a cliff's foot and its top, both ways.</summary>
    public void ClimbPair(int x1, int z1, int x2, int z2)
    {
        // Both tiles list each other as a climbing target, so one call makes the climb work in
        // both directions.
        this[x1, z1].ClimbingTarget.Add(this[x2, z2]);
        this[x2, z2].ClimbingTarget.Add(this[x1, z1]);
    }

    /// <summary>A GameObject with an Animator standing on a tile.</summary>
    GameObject Figure(string name, int x, int z, bool prefab = false)
    {
        // A figure made as a prefab is never moved onto a tile; only a scene figure takes the
        // tile's position.
        GameObject figure = prefab ? Engine.MakePrefab(name) : new GameObject(name);
        figure.AddComponent<Animator>();
        if (!prefab)
        {
            figure.transform.position = this[x, z].transform.position;
        }
        return figure;
    }

    /// <summary>A health bar object (Image and two Sliders whose fill has an Image) under a figure.</summary>
    GameObject Bars(GameObject figure, out Slider current, out Slider predicted)
    {
        // The bar object is parented to the figure, so its transform follows the figure's.
        GameObject ui = new GameObject(figure.name + " UI");
        ui.transform.SetParent(figure.transform);
        ui.AddComponent<Image>();
        // Both sliders hang under the same bar object. Prisoner and Cage give this one pair to
        // both a UIDestructable and a UICharacter.
        current = Slider(ui, "HP");
        predicted = Slider(ui, "Predicted HP");
        return ui;
    }

    static Slider Slider(GameObject parent, string name)
    {
        GameObject bar = new GameObject(name);
        bar.transform.SetParent(parent.transform);
        Slider slider = bar.AddComponent<Slider>();
        GameObject fill = new GameObject("Fill");
        fill.transform.SetParent(bar.transform);
        fill.AddComponent<Image>();
        slider.fillRect = fill.transform;
        return slider;
    }

    UICharacter CharacterBars(GameObject ui, Slider current, Slider predicted)
    {
        // The UICharacter is added to the bar object itself, next to any UIDestructable placed
        // there, and reads the same two sliders.
        UICharacter bars = ui.AddComponent<UICharacter>();
        bars.currentHp = current;
        bars.predictedHp = predicted;
        return bars;
    }

    /// <summary>A portrait prefab for the turn order row.</summary>
    static GameObject Portrait(string name)
    {
        GameObject portrait = Engine.MakePrefab(name);
        portrait.AddComponent<Image>().sprite = new Sprite(name);
        return portrait;
    }

    /// <summary>
    /// A unit on a tile with its Animator, health bars and portrait; enemies and demons get an
    /// IndividualAI. With prefab true it is kept outside the scene, to be copied.
    /// </summary>
    public BattleCharacter Unit(string name, int x, int z, BattleCharacter.Weapon weapon, GridObject.Faction faction,
        int hp, int atk, int def, int spd, int mov, bool climber = false, bool prefab = false)
    {
        GameObject figure = Figure(name, x, z, prefab);
        BattleCharacter unit = figure.AddComponent<BattleCharacter>();
        unit.weaponType = weapon;
        unit.faction = faction;
        // Units start at full health. Accuracy is fixed at 100 for every unit this kit makes.
        unit.maxHp = unit.currentHp = hp;
        unit.atk = atk;
        unit.def = def;
        unit.spd = spd;
        unit.acc = 100;
        unit.mov = mov;
        unit.climbAbility = climber;
        unit.animator = figure.GetComponent<Animator>();
        unit.portraitPrefab = Portrait(name + " Portrait");
        // A prefab unit gets no tile, because it is a template and not a unit on the board.
        if (!prefab)
        {
            unit.position = this[x, z];
        }
        GameObject ui = Bars(figure, out Slider current, out Slider predicted);
        unit.characterUI = CharacterBars(ui, current, predicted);
        unit.characterUI.character = unit;
        // Only non-player factions get an IndividualAI. Scene code that changes its settings, such
        // as the ForestLevel guard's visualRange, must run after this returns.
        if (faction != GridObject.Faction.Player)
        {
            figure.AddComponent<IndividualAI>();
        }
        return unit;
    }

    /// <summary>A prisoner waiting for rescue, with a disabled UICharacter for the freed unit.</summary>
    public Prisoner Prisoner(string name, int x, int z, BattleCharacter.Weapon weapon, int hp, int atk, int def, int spd, int mov)
    {
        GameObject figure = Figure(name, x, z);
        Prisoner prisoner = figure.AddComponent<Prisoner>();
        prisoner.position = this[x, z];
        prisoner.faction = GridObject.Faction.Player;
        prisoner.weaponType = weapon;
        prisoner.maxHp = prisoner.currentHp = hp;
        // A prisoner carries two health pools, as a character and as a destructible, and both
        // start at the same hp value.
        prisoner.destructableMaxHP = prisoner.destructableCurrentHP = hp;
        prisoner.atk = atk;
        prisoner.def = def;
        prisoner.spd = spd;
        prisoner.acc = 100;
        prisoner.mov = mov;
        // Prisoner and Cage set movesLeft to mov here, while Unit leaves movesLeft as it is.
        prisoner.movesLeft = mov;
        // These offsets move the figure off the tile centre. Moving adds offsetX, offsetY and
        // offsetZ to each destination, so the offset is kept while walking.
        prisoner.offsetX = -.1f;
        prisoner.offsetZ = .1f;
        prisoner.animator = figure.GetComponent<Animator>();
        prisoner.portraitPrefab = Portrait(name + " Portrait");
        GameObject ui = Bars(figure, out Slider current, out Slider predicted);
        prisoner.objectUI = ObjectBars(ui, prisoner, current, predicted);
        prisoner.characterUI = CharacterBars(ui, current, predicted);
        // With the UICharacter disabled, the UIDestructable is the only enabled script on the
        // shared bars at first.
        prisoner.characterUI.enabled = false;
        return prisoner;
    }

    UIDestructable ObjectBars(GameObject ui, DestructableObject owner, Slider current, Slider predicted)
    {
        UIDestructable bars = ui.AddComponent<UIDestructable>();
        bars.destructableObject = owner;
        bars.currentHp = current;
        bars.predictedHp = predicted;
        return bars;
    }

    /// <summary>A destructible object with its own health bar.</summary>
    public DestructableObject Crate(string name, int x, int z, int hp)
    {
        GameObject figure = Figure(name, x, z);
        DestructableObject crate = figure.AddComponent<DestructableObject>();
        crate.position = this[x, z];
        // The crate has only destructible health and none of the character stats that Prisoner and
        // Cage set.
        crate.faction = GridObject.Faction.Destructable;
        crate.destructableMaxHP = crate.destructableCurrentHP = hp;
        GameObject ui = Bars(figure, out Slider current, out Slider predicted);
        crate.objectUI = ObjectBars(ui, crate, current, predicted);
        return crate;
    }

    /// <summary>A cage of the Demon faction holding a captive whose IndividualAI takes over once freed.</summary>
    public Cage Cage(string name, int x, int z, int cageHp, BattleCharacter.Weapon weapon, int hp, int atk, int def, int spd, int mov)
    {
        GameObject figure = Figure(name, x, z);
        Cage cage = figure.AddComponent<Cage>();
        cage.position = this[x, z];
        cage.faction = GridObject.Faction.Demon;
        // The cage's health and its captive's health are separate. In ForestLevel, for example,
        // the cage has 10 hp and the Demon has 20.
        cage.destructableMaxHP = cage.destructableCurrentHP = cageHp;
        cage.weaponType = weapon;
        cage.maxHp = cage.currentHp = hp;
        cage.atk = atk;
        cage.def = def;
        cage.spd = spd;
        cage.acc = 100;
        cage.mov = mov;
        cage.movesLeft = mov;
        cage.visualRange = 5;
        cage.offsetX = -.1f;
        cage.offsetZ = .1f;
        cage.animator = figure.GetComponent<Animator>();
        cage.portraitPrefab = Portrait(name + " Portrait");
        GameObject ui = Bars(figure, out Slider current, out Slider predicted);
        cage.objectUI = ObjectBars(ui, cage, current, predicted);
        cage.characterUI = CharacterBars(ui, current, predicted);
        cage.characterUI.enabled = false;
        // The IndividualAI is added to every cage whatever its faction, unlike Unit, which checks
        // the faction first.
        figure.AddComponent<IndividualAI>();
        return cage;
    }

    /// <summary>A boulder that can be pushed.</summary>
    public MoveableRock Rock(int x, int z, int atk)
    {
        GameObject figure = Figure("Rock", x, z);
        MoveableRock rock = figure.AddComponent<MoveableRock>();
        rock.position = this[x, z];
        rock.atk = atk;
        return rock;
    }

    /// <summary>A plain object that marks tiles, hidden at first.</summary>
    public GameObject Highlighter(string name)
    {
        GameObject highlighter = new GameObject(name);
        // The highlighter is inactive from creation until something activates it.
        highlighter.SetActive(false);
        return highlighter;
    }

    /// <summary>
    /// The UI and the systems the battlefield drives: context menu, objective panel, dialogue,
    /// camera, audio, visibility, turn order, moving, pause and a climb arrow.
    /// </summary>
    public void Interface()
    {
        // The CanvasGroup on this object is the one that BattleField later takes as
        // battleField.ui.
        GameObject menuObject = new GameObject("ContextMenu");
        menuObject.AddComponent<CanvasGroup>();
        menu = menuObject.AddComponent<ContextMenu>();
        // Each button's object name, such as MoveButton, is what the Commands "button" command
        // matches against when it clicks by name.
        menu.Move = MenuButton(menuObject, "MoveButton", menu.MoveButtonClicked);
        menu.Climb = MenuButton(menuObject, "ClimbButton", menu.ClimbButtonClicked);
        menu.Rescue = MenuButton(menuObject, "RescueButton", menu.RescueButtonClicked);
        menu.Interact = MenuButton(menuObject, "InteractButton", menu.InteractButtonClicked);
        menu.Attack = MenuButton(menuObject, "AttackButton", menu.AttackButtonClicked);
        menu.End = MenuButton(menuObject, "EndButton", menu.EndButtonClicked);

        GameObject panel = new GameObject("ObjectivePanel");
        // The Text under the panel is kept in the objective field and becomes the level script's
        // currentObjective in BattleField.
        objective = Child(panel, "Objective").AddComponent<Text>();

        GameObject dialogueObject = new GameObject("DialogueManager");
        dialogue = dialogueObject.AddComponent<DialogueManager>();
        dialogue.parser = dialogueObject.AddComponent<DialogueParser>();
        dialogue.canvasGroup = dialogueObject.AddComponent<CanvasGroup>();
        dialogue.nameBox = Child(dialogueObject, "Name").AddComponent<Text>();
        dialogue.dialogueBox = Child(dialogueObject, "Dialogue").AddComponent<Text>();
        dialogue.hintBox = Child(dialogueObject, "HintBox");
        dialogue.hintText = Child(dialogue.hintBox, "Hint").AddComponent<Text>();
        // Each speaker gets a child portrait with its Image disabled and three pose sprites, and
        // the children are added to characterPortraits in this order.
        foreach (string name in new[] { "Lionel", "Yvain", "Claudin", "Enemy" })
        {
            GameObject portrait = Child(dialogueObject, name);
            portrait.AddComponent<Image>().enabled = false;
            portrait.AddComponent<CharacterPortrait>().characterPoses = new[] { new Sprite(name + " 0"), new Sprite(name + " 1"), new Sprite(name + " 2") };
            dialogue.characterPortraits.Add(portrait);
        }
        GameObject choice = Engine.MakePrefab("Choice");
        Button choiceButton = choice.AddComponent<Button>();
        ChoiceButton choiceScript = choice.AddComponent<ChoiceButton>();
        // The choice prefab's button calls ParseOption on its own ChoiceButton.
        choiceButton.onClick.AddListener(choiceScript.ParseOption);
        Child(choice, "Label").AddComponent<Text>();
        dialogue.choiceBox = choice;

        GameObject cameraObject = new GameObject("Main Camera");
        // The MainCamera tag is what Unity's Camera.main uses to find this camera.
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraMovement = cameraObject.AddComponent<CameraMovement>();
        // The minimap camera is listed among the cameras that CameraMovement keeps in sync.
        cameraMovement.synchronizedCameras.Add(new GameObject("Minimap Camera").AddComponent<Camera>());

        GameObject audioObject = new GameObject("AudioController");
        audio = audioObject.AddComponent<AudioController>();
        audio.audioSource = audioObject.AddComponent<AudioSource>();
        audio.fadeTime = 2f;
        // The order of these names sets each clip's index in audioClips.
        string[] clips = { "Music", "Step", "Attack", "Hit", "Death", "Climb", "Click", "Hint", "Objective", "Rock" };
        audio.audioClips = new AudioClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            audio.audioClips[i] = new AudioClip(clips[i]);
        }

        // The visibility, turn order and moving systems are kept in the private fields for
        // BattleField. The pause menu and climb arrow are not kept in any field.
        visibility = new GameObject("VisibilitySystem").AddComponent<VisibilitySystem>();
        visibility.visibilityIcon = new Sprite("Eye");
        turnOrder = new GameObject("TurnOrder").AddComponent<TurnOrderUI>();
        moving = new GameObject("Moving").AddComponent<Moving>();
        new GameObject("PauseMenu").AddComponent<PauseMenu>();
        GameObject arrow = new GameObject("ClimbArrow");
        arrow.AddComponent<Animator>();
        arrow.AddComponent<UIClimbArrow>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static Button MenuButton(GameObject menu, string name, System.Action handler)
    {
        Button button = Child(menu, name).AddComponent<Button>();
        button.onClick.AddListener(handler);
        return button;
    }

    /// <summary>
    /// The battlefield, made after the objects it drives, wired to the level script and every part
    /// its code reads.
    /// </summary>
    public BattleField BattleField(LevelScript levelScript)
    {
        // Materials are assigned by index in the constructor's name order, for example
        // materials[4] is Attack.
        BattleField battleField = new GameObject("BattleField").AddComponent<BattleField>();
        battleField.StandardMaterial = materials[0];
        battleField.MoveableMaterial = materials[1];
        battleField.MoveableHoverMaterial = materials[2];
        battleField.MoveableInfoMaterial = materials[3];
        battleField.AttackMaterial = materials[4];
        battleField.AttackHoverMaterial = materials[5];
        battleField.AttackInfoMaterial = materials[6];
        battleField.InteractionInfoMaterial = materials[7];
        battleField.cameraMovement = cameraMovement;
        battleField.visibilitySystem = visibility;
        battleField.movingSystem = moving;
        battleField.audioController = audio;
        battleField.turnOrderUI = turnOrder;
        // This line and the links to menu, dialogue, objective and visibility read the objects
        // that Interface created.
        battleField.ui = menu.GetComponent<CanvasGroup>();
        battleField.levelScript = levelScript;
        // The level script and the battlefield are linked both ways.
        levelScript.battleField = battleField;
        levelScript.currentObjective = objective;
        menu.battlefield = battleField;
        dialogue.battleField = battleField;
        visibility.battleField = battleField;
        // Only GridObjects that exist when this runs get battleField, so any object made after
        // this call is left unlinked.
        foreach (GridObject gridObject in Object.FindObjectsOfType<GridObject>())
        {
            gridObject.battleField = battleField;
        }
        return battleField;
    }
}
