/*
 * Runs a text adventure inside a WPF control. A typed line is parsed into a verb index and a noun
 * code, and a verb handler then changes the object table and the player's state. After each
 * handler, a per-turn update advances the countdowns for bleeding, drowning, cold and a burning
 * fuse. All narration goes into one growing string that OnRender draws just above the input box,
 * and a 50 ms timer plays full-screen falling, match-flash and explosion animations while the
 * input box is hidden. Object and player locations share one integer space: 0 to 24 are cells of a
 * 5 by 5 grid, 25 and 26 are the well's water surface and muddy bottom, and negative constants
 * mark objects that are held, pinning the player, packed or out of play.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Darkpit
{
    /// <summary>
    /// Interaction logic for MainUserControl.xaml
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        /// <summary>
        /// Negative room codes, so they can never match a real location from 0 to 26. TakeObject
        /// lets at most one object have IN_HANDS, and that object is either the backpack or one
        /// other item.
        /// </summary>
        private const int IN_HANDS = -1;
        /// <summary>
        /// An object in this room was too heavy to lift and lies on top of the player. It still
        /// counts as carried, and dropping it lets the player move again.
        /// </summary>
        private const int PINNING_PLAYER = -2;
        /// <summary>
        /// An object in the backpack counts as carried only while the backpack itself has IN_HANDS.
        /// </summary>
        private const int IN_PACK = -3;
        /// <summary>
        /// Out of play. Every object starts here from its constructor, and objects come back here
        /// when they are destroyed or replaced by another form.
        /// </summary>
        private const int LIMBO = -4;

        /// <summary>
        /// Host window, used to set the background colour and to turn the save menu item on or off.
        /// DrawContents reads it once no animation is running.
        /// </summary>
        public MainWindow owner;
        /// <summary>
        /// Text of the debug grid. UpdateDebugModeDisplay rebuilds it, and it is drawn only while
        /// DebugMode is on.
        /// </summary>
        private string szDebugDescription;
        /// <summary>
        /// All narration so far, echoed commands included. Every handler appends to it,
        /// trim_action_text limits its length, and DrawContents draws it aligned to its bottom edge
        /// above the input box.
        /// </summary>
        private string szActionDescription;
        /// <summary>
        /// Drives all three animations. Each tick advances whichever step counter is active.
        /// </summary>
        private DispatcherTimer animationTimer = new DispatcherTimer();
        /// <summary>
        /// Object table, indexed by the numbers the handlers use directly. Index 0 is a dummy, so 0
        /// can mean "no object".
        /// </summary>
        internal adventure_object[] ob;
        /// <summary>
        /// Player's location: 0 to 24 on the grid, 25 at the well's water surface, 26 on its
        /// bottom.
        /// </summary>
        internal int cp;
        /// <summary>
        /// Turns of bleeding left. It ticks down while above 1, and reaching 1 kills the player.
        /// The value -1 means the cut is bandaged.
        /// </summary>
        private int bleedingTurnsRemaining;
        /// <summary>
        /// Breath left under water. SinkToTheBottom sets it, and it is reset to 0 whenever the
        /// player reaches the surface.
        /// </summary>
        private int breathingTurnsRemaining;
        /// <summary>
        /// Cold-water countdown. It is armed at 20 when the player enters the water and cleared as
        /// soon as they leave it.
        /// </summary>
        private int hypothermiaTurnsRemaining;
        /// <summary>
        /// Facing direction: 0 subtracts 5 from cp, 1 adds 1, 2 adds 5 and 3 subtracts 1.
        /// TurnDirection keeps it in the range 0 to 3.
        /// </summary>
        private int direction;
        /// <summary>
        /// Posture. Immobile covers both being pinned and hanging in the well; handlers tell these
        /// apart by checking whether the well is in the player's cell.
        /// </summary>
        private MovementMode movementMode;
        /// <summary>
        /// Index of the object the rope (object 2) is tied to, or 0 when the rope is untied.
        /// </summary>
        private int ropeTiedToObject;
        /// <summary>
        /// Set on the first fall into the well and never cleared in this control, so after that,
        /// stepping into the well's cell only gives a warning.
        /// </summary>
        private bool fallenInWell;
        /// <summary>
        /// True while the shovel lies across the well opening. A player who falls then hangs on
        /// instead of dropping into the water.
        /// </summary>
        private bool shovelJammed;
        /// <summary>
        /// Set to 2 when a match lights the dry cord next to the stick. The explosion happens when
        /// UpdateDisplayForTurn brings it to 0.
        /// </summary>
        private int fuseBurningTurnsRemaining;
        /// <summary>
        /// Switches the display to dark text on white. It is not saved, and LoadGame clears it.
        /// </summary>
        private bool wonTheGame;
        /// <summary>
        /// Animation step counters. 0 means inactive; a nonzero value goes up by one per timer tick
        /// until it passes its limit.
        /// </summary>
        private int fallingStep;
        private int blindingLightStep;
        private int explosionStep;
        /// <summary>
        /// Verb and noun text exactly as typed, reused in replies so the player sees their own
        /// words.
        /// </summary>
        private string verb_str;
        private string noun_str;
        private bool debugMode;
        /// <summary>
        /// Set by adventure_over. While it is set, the end of an animation does not show the input
        /// box again.
        /// </summary>
        private bool adventureIsOver;

        /// <summary>
        /// One shared random source for placing objects, choosing replies and moving the bear.
        /// </summary>
        public Random rnd = new Random();

        /// <summary>
        /// Sets up a random game, runs the first turn update, writes the intro text and starts the
        /// falling animation. The input box stays hidden until animationTimer_Tick ends that
        /// animation after 40 ticks of 50 ms.
        /// </summary>
        public MainUserControl()
        {
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call.
            initialize_game();
            // Runs before the intro text is assigned. With every counter at 0 and the player on
            // the grid it appends nothing, and the assignment below replaces the text in any case.
            UpdateDisplayForTurn();

            szActionDescription = "Somewhere in another adventure, you fell into a dark pit and were left for\n" +
                "dead. It is pitch dark. Any light you may have had was lost or broken.\n" +
                "You awaken painfully, lying on a rough dusty stone floor with scattered debris.\n\n";

            // set keyboard focus to right control
            textBox1.Focus();

            animationTimer.Tick += animationTimer_Tick;
            textBox1.Visibility = Visibility.Hidden;
            // A nonzero step selects the falling animation both in the tick handler and in
            // DrawContents.
            fallingStep = 1;
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            animationTimer.Start();
        }

        #region drawing

        /// <summary>
        /// WPF calls this whenever the control has been invalidated. The InvalidateVisual calls
        /// after each command and each timer tick are what put the game text and animations on
        /// screen.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Do the actual drawing.

            DrawContents(drawingContext);
        }

        #endregion

        /// <summary>
        /// Removes whole lines from the front until the text is at most 2048 characters, so the
        /// oldest narration goes first. Example: 2100 characters with a 60-character first line
        /// lose 61 characters (the line plus its newline), leaving 2039. If no newline is left, it
        /// stops with the text still over the limit.
        /// </summary>
        private void trim_action_text()
        {
            // Limit text to 2k chars.

            while (szActionDescription.Length > 2048)
            {
                int n = szActionDescription.IndexOf('\n');

                if (n == -1)        // Couldn't find a \n -- is this possible???
                    return;

                szActionDescription = szActionDescription.Substring(n + 1);
            }
        }

        /// <summary>
        /// Returns the lowest object index in the room, or 0 when the room is empty. Callers use a
        /// 0 result as an emptiness test, which works because ObjectsInRoom skips the dummy at
        /// index 0.
        /// </summary>
        private int FirstObjectInRoom(int room)
        {
            List<int> o = ObjectsInRoom(room);
            
            if (o.Count > 0)
                return o[0];

            return 0;
        }

        /// <summary>
        /// Scans from index 1 upward, so the list comes back in ascending index order.
        /// </summary>
        private List<int> ObjectsInRoom(int room)
        {
            var result = new List<int>();

            for (int i = 1; i < ob.Length; i++)
            {
                if (ob[i].room == room)
                    result.Add(i);
            }

            return result;
        }

        /// <summary>
        /// Builds the object table, scatters objects across the grid, places the player and resets
        /// all per-game state. Objects skipped by the placement loop keep their LIMBO room from the
        /// constructor and only enter play through game events.
        /// </summary>
        private void initialize_game()
        {
            // Twenty entries. Index numbers are written directly into handlers throughout the
            // class, so entries must not be reordered.
            ob = new adventure_object[20];
            // Dummy entry with empty text that stays in LIMBO. Any lookup that returns 0 therefore
            // reads an object that is never carried or present.
            ob[0] = new adventure_object(this, "", "", adventure_object.TakeType.CantBeMoved);  // dummy to make array indexing work
            ob[1] = new adventure_object(this, "roomy backpack", "a worn but serviceable and roomy backpack.", adventure_object.TakeType.Light);
            ob[2] = new adventure_object(this, "length of rope", "a long length of sturdy Manila rope.", adventure_object.TakeType.TooHeavyToSwimIfInPack);
            ob[3] = new adventure_object(this, "mound of dirt", "a large mound of loose dirt, perhaps an old cavein.", adventure_object.TakeType.TooHeavyToCarry);
            ob[4] = new adventure_object(this, "paper-wrapped stick", "a stick of something wrapped in heavy paper.", adventure_object.TakeType.TooHeavyToSwim);
            ob[5] = new adventure_object(this, "cord with waterlogged end", "a length of cord.  One end is thoroughly waterlogged.", adventure_object.TakeType.Light);
            ob[6] = new adventure_object(this, "broken glass", "scattered shards of broken glass, possibly an old lamp.", adventure_object.TakeType.TooHeavyToSwim);
            ob[7] = new adventure_object(this, "safety matches", "a little packet of safety matches.", adventure_object.TakeType.TooHeavyToSwim);
            ob[8] = new adventure_object(this, "large shovel", "a sturdy wooden bar ending in a flat\nmetal piece. It is apparently a large shovel.", adventure_object.TakeType.TooHeavyToSwim);
            ob[9] = new adventure_object(this, "wooden chest", "a large wooden chest with metal reinforcing.\nThe old rusty lock is still intact.", adventure_object.TakeType.TooHeavyToCarry);
            ob[10] = new adventure_object(this, "box of bandaids", "a small tin box containing paper packets.\nYou tear one open. They are bandaids.", adventure_object.TakeType.TooHeavyToSwim);
            ob[11] = new adventure_object(this, "dead body", "a moldy putrid dead body, partly eaten.\nIt glurgs when you push on it.", adventure_object.TakeType.TooHeavyToCarry);
            ob[12] = new adventure_object(this, "brass key", "a large brass key of very old design.", adventure_object.TakeType.TooHeavyToSwim);
            ob[13] = new adventure_object(this, "pile of bones", "a loose pile of large dry bones,\napparently an old skeleton of a previous adventurer.", adventure_object.TakeType.TooHeavyToCarry);
            ob[14] = new adventure_object(this, "dangling end of rope", "the dangling end of a long length of sturdy Manila rope.", adventure_object.TakeType.CantBeMoved);
            ob[15] = new adventure_object(this, "large fur rug", "a great soft fur rug, very warm, with huge teeth.\nIt produces a deep rumbling \"gr-r-r-r,\" and begins to stir.", adventure_object.TakeType.TooHeavyToCarry);
            ob[16] = new adventure_object(this, "deep well", "a deep wide pit with smooth walls. Sounds of water\ndripping and splashing hint that it might be a well.", adventure_object.TakeType.CantBeMoved);
            ob[17] = new adventure_object(this, "length of cord", "a length of cord.", adventure_object.TakeType.Light);
            ob[18] = new adventure_object(this, "waterlogged cord", "a waterlogged piece of cord.", adventure_object.TakeType.Light);
            ob[19] = new adventure_object(this, "tunnel in the floor", "a tunnel in the floor, opened by a recent explosion.", adventure_object.TakeType.CantBeMoved);

            int i, j;
            bool bFoundEmptyRoom;
            for (i = 1; i < ob.Length; i++)             // note: ob[0] was made a dummy
            {
                // randomly put the objects in empty places, except those that start out of play
                // (4=paper-wrapped stick, 5=cord, 14=rope end, 17=cord, 18=waterlogged cord, 19=tunnel)

                if ((i != 4) && (i != 5) && (i != 14) && (i <= 16))
                {
                    // Only objects 1, 2, 3, 6 to 13, 15 and 16 are placed, 13 in all, each in a
                    // different empty grid cell. rnd.Next(0, 25) gives 0 to 24, and the retry loop
                    // can finish because there are more cells than objects.
                    j = IN_PACK;
                    bFoundEmptyRoom = false;
                    while (!bFoundEmptyRoom)
                    {
                        j = rnd.Next(0, 25);
                        if (FirstObjectInRoom(j) == 0)
                            bFoundEmptyRoom = true;

                    }
                    ob[i].room = j;
                }
            }

            // randomly put player in new place too

            do
            {
                // The player also starts in an empty cell, so the first room never holds the well
                // or the bear. Afterward 14 of the 25 cells are occupied.
                cp = rnd.Next(0, 25);
            } while (FirstObjectInRoom(cp) != 0);

            // A value from 0 to 3, matching the direction codes MoveAhead uses.
            direction = rnd.Next(0, 4);     // randomize direction faced

            // The player starts lying down, so WALK and RUN are refused until they get up.
            movementMode = MovementMode.LyingDown;	// start out lying down
            bleedingTurnsRemaining = 0;
            breathingTurnsRemaining = 0;
            hypothermiaTurnsRemaining = 0;
            ropeTiedToObject = 0;
            fallenInWell = false;
            shovelJammed = false;
            fuseBurningTurnsRemaining = 0;
            wonTheGame = false;
        }

        /// <summary>
        /// Builds a 5 by 5 text grid showing each cell's lowest object index (0 for empty), with an
        /// arrow in the player's cell for the facing direction. Cells are separated by tabs and
        /// every fifth cell is followed by a newline. Rooms 25 and 26 are not shown, so no arrow
        /// appears while the player is in the well.
        /// </summary>
        private void UpdateDebugModeDisplay()
        {
            szDebugDescription = "Movement Mode: " + movementMode + "\n";

            int i;
            for (i = 0; i < 25; i++)
            {
                szDebugDescription += "\t" + FirstObjectInRoom(i);
                if (i == cp)
                {
                    char chDirectionSymbol;

                    // U+2191 to U+2193 are the up, right and down arrows, in the same order as
                    // directions 0 to 2. The left arrow is U+2190, so direction 3 needs its own
                    // case.
                    if (direction == 3)
                        chDirectionSymbol = '←';
                    else
                        chDirectionSymbol = (char)(0x2191 + direction);

                    szDebugDescription += " " + chDirectionSymbol;
                }

                if ((i % 5) == 4)
                    szDebugDescription += "\n";
            }
        }

        /// <summary>
        /// Per-turn upkeep, run after every successfully parsed command. It refreshes the debug
        /// grid, advances the bleeding, breathing and cold countdowns, and burns the fuse. A
        /// countdown only advances while above 1 and kills the player on the turn it reaches 1.
        /// </summary>
        private void UpdateDisplayForTurn()
        {
            UpdateDebugModeDisplay();

            // Example: a cut sets 10, each turn lowers it to 9, 8 and so on, and the turn that
            // reaches 1 is fatal, so nine warnings come first. Both the bandaged value -1 and the
            // untouched 0 skip this block.
            if (bleedingTurnsRemaining > 1)
            {
                bleedingTurnsRemaining--;
                szActionDescription += "Your cut is bleeding profusely.\n";
                if (bleedingTurnsRemaining == 1)
                {
                    szActionDescription += "You faint and die, rotting bones found by another adventurer.\n" +
                        "Dying is not the only way out.\n";
                    adventure_over();
                }
            }

            // SinkToTheBottom sets 5, so four turns pass before drowning. Landing in water or
            // swimming to the surface resets it to 0.
            if (breathingTurnsRemaining > 1)
            {
                breathingTurnsRemaining--;
                szActionDescription += "You are underwater, lungs aching for air.\n";
                if (breathingTurnsRemaining == 1)
                {
                    szActionDescription += "You faint and die, rotting bones found by another adventurer.\n" +
                        "Dying is not the only way out.\n";
                    adventure_over();
                }
            }

            // Leaving the water (cp below 25) cancels the cold at once. Otherwise, warnings appear
            // at 15, 10 and 5, and death comes at 1.
            if (hypothermiaTurnsRemaining > 1)
            {
                if (cp < 25)
                    hypothermiaTurnsRemaining = 0;
                else
                {
                    hypothermiaTurnsRemaining--;
                    if (hypothermiaTurnsRemaining == 15)
                        szActionDescription += "The coldness of the water is starting to get to you.\n";
                    else if (hypothermiaTurnsRemaining == 10)
                        szActionDescription += "You are shivering from the cold water.\n";
                    else if (hypothermiaTurnsRemaining == 5)
                        szActionDescription += "You are starting to go numb from cold.\n";
                    else if (hypothermiaTurnsRemaining == 1)
                    {
                        szActionDescription += "You freeze and die, rotting bones found by another adventurer.\n" +
                            "Dying is not the only way out.\n";
                        adventure_over();
                    }
                }
            }
            else
            {
                // Entering the water arms the countdown at 20 without counting that turn, which
                // leaves 19 more turns before freezing. A value of exactly 1 also reaches this
                // branch, but by then the game has ended.
                if (cp >= 25)
                    hypothermiaTurnsRemaining = 20;
            }

            // The match sets 2, and the update in that same turn lowers it to 1. The player
            // therefore gets exactly one more command before it reaches 0 and the stick explodes.
            if (fuseBurningTurnsRemaining > 0)
            {
                fuseBurningTurnsRemaining--;
                if (fuseBurningTurnsRemaining == 0)
                {
                    // Starts the explosion flash. animationTimer_Tick shows the input box again
                    // afterward unless the blast ended the game.
                    textBox1.Visibility = Visibility.Hidden;
                    explosionStep = 1;
                    animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
                    animationTimer.Start();

                    szActionDescription += "The " + ob[4].name + " explodes!  It must have been dynamite.\n";
                    // Present is true when the stick is carried or lies in the player's room, so
                    // both holding it and standing next to it are fatal.
                    if (ob[4].Present)
                    {
                        szActionDescription += "You are blown to smithereens. Dying is not the only way out.\n";
                        adventure_over();
                    }
                    else
                    {
                        // Only a blast in the mound's cell opens the tunnel. The mound leaves play
                        // and the tunnel takes its cell.
                        if (ob[4].room == ob[3].room)
                        {
                            ob[19].room = ob[3].room;		// put tunnel here
                            ob[3].room = LIMBO;		            // remove cavein from game
                        }
                        // The stick and the dry cord leave play whether or not the tunnel opened.
                        // With both the stick and the tunnel in LIMBO, verb_open can release
                        // another stick from the chest.
                        ob[4].room = LIMBO;		// remove paper-wrapped stick and dynamite from game
                        ob[17].room = LIMBO;		// remove cord from game
                    }
                }
            }

        }

        /// <summary>
        /// Advances the one active animation per tick, checking falling, then blinding light, then
        /// explosion. It stops the timer once the step passes its limit: 40 ticks for the first two
        /// and 30 for the explosion, about 2 and 1.5 seconds at 50 ms. When it stops, it shows and
        /// focuses the input box unless the game is over, and it redraws on every tick.
        /// </summary>
        void animationTimer_Tick(object source, EventArgs e)
        {
            // Advance to next animation step.
            bool bOver = false;

            if (fallingStep > 0)
            {
                fallingStep++;
                if (fallingStep > 40)
                {
                    fallingStep = 0;
                    bOver = true;
                }
            }
            else if (blindingLightStep > 0)
            {
                blindingLightStep++;
                if (blindingLightStep > 40)
                {
                    blindingLightStep = 0;
                    bOver = true;
                }
            }
            else if (explosionStep > 0)
            {
                explosionStep++;
                if (explosionStep > 30)
                {
                    explosionStep = 0;
                    bOver = true;
                }
            }
            else
                bOver = true;

            // The input box stays hidden for the whole animation, so no command can run until the
            // animation has finished.
            if (bOver)
            {
                animationTimer.Stop();
                if (!adventureIsOver)
                {
                    textBox1.Visibility = Visibility.Visible;
                    textBox1.Focus();
                }
            }

            this.InvalidateVisual();
        }

        // Drawing routine gets called from base OnRender().
        //
        private void DrawContents(DrawingContext dc)
        {
            // Draws exactly one mode per frame, in the same priority order as the tick handler.
            // The 2000 by 2000 rectangles cover the whole control, so an animation hides the game
            // text completely.
            if (fallingStep > 0)
            {
                dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, 2000, 2000));

                String strFalling = "FALLING...";
                // Font size (41 - fallingStep) * 2.5 shrinks the word as it falls: 100 at step 1,
                // 50 at step 21, 2.5 at step 40. Subtracting half the measured width and height
                // centres it on the point 250,150.
                FormattedText formattedText = new FormattedText(strFalling,
                            System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface("Verdana bold"),
                            (41 - fallingStep) * 2.5,
                            Brushes.White);
                dc.DrawText(formattedText, new Point(250 - formattedText.Width / 2, 150 - formattedText.Height / 2));
            }
            else if (blindingLightStep > 0)
            {
                // "flash"
                dc.DrawRectangle((blindingLightStep % 2 == 1) ? Brushes.White : Brushes.LightGray, null, new Rect(0, 0, 2000, 2000));
            }
            else if (explosionStep > 0)
            {
                // "flash"
                dc.DrawRectangle((explosionStep % 2 == 1) ? Brushes.Red : Brushes.Yellow, null, new Rect(0, 0, 2000, 2000));
            }
            else
            {
                // A won game switches to dark text on white. The host window's background is set
                // here so the area around the drawn text matches.
                owner.Background = (wonTheGame ? Brushes.White : Brushes.Black);

                // Position of the input box in this control's coordinates, used to place the
                // narration directly above it.
                Point ptTextBoxPos = textBox1.TranslatePoint(new Point(0, 0), this);

                FormattedText formattedText = new FormattedText(szActionDescription,
                            System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface("Verdana"),
                            12,
                            wonTheGame ? Brushes.Black : Brushes.White);

                // Subtracting the text height aligns the narration's bottom edge just above the
                // input box. New lines appear there and older ones move up and eventually off the
                // top; trim_action_text stops the string from growing without limit.
                dc.DrawText(formattedText, new Point(5, ptTextBoxPos.Y - formattedText.Height - 5));

                if (DebugMode)
                {
                    // debug mode
                    formattedText = new FormattedText(szDebugDescription,
                                System.Globalization.CultureInfo.CurrentCulture,
                                FlowDirection.LeftToRight,
                                new Typeface("Verdana"),
                                12,
                                Brushes.White);

                    // The debug grid gets its own black band across the top, with a separator line
                    // just below it. It is drawn after the narration, so it covers any text that
                    // has scrolled underneath.
                    dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, 2000, formattedText.Height + 12));
                    dc.DrawText(formattedText, new Point(5, 5));
                    dc.DrawLine(new Pen(Brushes.White, 1), new Point(0, formattedText.Height + 10), new Point(2000, formattedText.Height + 10));
                }

                // The prompt is drawn only while input is accepted, so it disappears during
                // animations and after the game ends.
                if (textBox1.Visibility == Visibility.Visible)
                {
                    formattedText = new FormattedText("  ------> Now what? ",
                                System.Globalization.CultureInfo.CurrentCulture,
                                FlowDirection.LeftToRight,
                                new Typeface("Verdana"),
                                12,
                                wonTheGame ? Brushes.Black : Brushes.White);

                    dc.DrawText(formattedText, new Point(5, ptTextBoxPos.Y + 4));
                }
            }
        }

        /// <summary>
        /// Enter submits the line. A command that fails to parse skips do_command and with it the
        /// per-turn update, so a mistyped word costs no turn. The box is cleared and the text
        /// trimmed in either case.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string szCommand = textBox1.Text;

                int verb;
                NounType noun;

                if (input_command(szCommand, out verb, out noun))
                    do_command(verb, noun);

                textBox1.Text = string.Empty;

                trim_action_text();
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Splits the line at its first space into verb text and noun text, then matches each
        /// against its word list using at most the first five upper-case letters. It returns the
        /// verb's list index and the NounType whose value equals the noun's list position, or
        /// appends an error and returns false. Example: "inventory box" gives INVENTORY, which
        /// shortens to INVEN and matches entry 27, with noun BOX. MATCHES produces NounType.MATCH,
        /// because both shorten to MATCH and the earlier entry wins.
        /// </summary>
        private bool input_command(string szCommand, out int verb, out NounType noun)
        {
            // A verb's position in this list is the code that do_command switches on, so the two
            // must stay in the same order.
            string[] szVerbs = { "FEEL", "GET", "DROP", "TURN", "CRAWL", "WALK", "RUN", "CLIMB", "DIG",
			    "LOOK", "BURN", "LIGHT", "TIE", "BANDAID", "STAND", "SCREAM",
			    "YELL", "UNLOCK", "ATTACK", "LIST", "SWIM", "OPEN", "LIFT", "SNIFF",
			    "SMELL", "CUT", "TAKE", "INVENTORY", "I",
			    "LIE", "LET", "GO", "UNTIE" };

            // Indexed by (int)NounType, so entries must follow the enum order. Its 44 entries
            // match the value of NounType.last.
            string[] szNouns = { "PACK", "ROPE", "DIRT", "WELL", "WALL", "FLOOR", "LAMP", "MATCH", "SHOVEL", "TREASURE",
			    "CHEST", "BANDAIDS", "CUT", "ALL", "EVERYTHING", "GLASS", "BODY", "MOUND",
			    "KEY", "BOX", "MATCHES", "BACKPACK", "BONES", "SKELETON", "FUR", "CREATURE",
			    "TUNNEL", "CAVEIN", "BEAR", "RUG", "FORWARD", "RIGHT", "BACKWARD", "LEFT", "UP",
			    "DOWN", "PIT", "OBJECT", "AIR", "DANGLING", "STICK", "CORD", "GO", "SHARDS" };

            // Defaults returned when parsing fails. The raw texts are cleared so a word from the
            // previous command can never appear in a reply.
            verb = 0;
            noun = NounType.last;
            verb_str = string.Empty;
            noun_str = string.Empty;

            // Echoes the command in the same form as the drawn prompt, so the history reads as a
            // transcript.
            szActionDescription += "  ------> Now what?  " + szCommand + "\n";

            // isolate the verb part of the command

            int i = 0;
            // Only a space separates words. The verb is everything before the first space, and an
            // empty line gives an empty verb that matches nothing.
            while ((i < szCommand.Length) && (szCommand[i] != ' '))
                i++;

            verb_str = szCommand.Substring(0, i);

            // A verb of 30 or more characters causes the noun text to be ignored.
            if (i < 30)
            {
                //  Isolate the noun portion of the command:
                //  First, find the beginning of the noun portion:

                int j = i;
                // Skipping repeated spaces lets "get   rope" work. The rest of the line, spaces
                // included, becomes the noun text, so "get rope now" fails: it shortens to "ROPE "
                // (with a space), which matches no entry.
                while ((j < szCommand.Length) && (szCommand[j] == ' '))
                    j++;

                //  Then if the noun portion has been found:

                if (j < szCommand.Length)
                    noun_str = szCommand.Substring(j);
            }

            // find the verb
            string test_verb = verb_str.ToUpper();

            // Because both sides are cut to five letters, any word of five or more letters works
            // if its first five match (LIGHTS matches LIGHT). Shorter words must be whole entries,
            // so GE fails.
            if (test_verb.Length > 5)		// truncate test_verb?
                test_verb = test_verb.Substring(0, 5);
            for (i = 0; i < szVerbs.Length; i++)
            {
                string s = szVerbs[i];
                if (s.Length > 5)			// truncate s?
                    s = s.Substring(0, 5);
                if (test_verb == s)
                    break;				// continue to next block of code
            }

            if (i < szVerbs.Length)
                verb = i;
            else
            {
                // bad verb
                szActionDescription += "I don't know how to \"" + verb_str + "\" something.\n";
                return false;
            }

            // Stays none when no noun text was typed. Handlers use that to ask "what?".
            NounType testNoun = NounType.none;

            if (!string.IsNullOrWhiteSpace(noun_str))
            {
                // find the noun
                string test_noun = noun_str.ToUpper();
                if (test_noun.Length > 5)
                    test_noun = test_noun.Substring(0, 5);	// truncate test_noun

                // Linear search over the enum values. Reaching last means no entry matched.
                testNoun = NounType.PACK;
                while (testNoun < NounType.last)
                {
                    string s = szNouns[(int)testNoun];
                    if (s.Length > 5)			// truncate s?
                        s = s.Substring(0, 5);
                    if (test_noun == s)
                        break;			// continue to next block of code		
                    testNoun++;
                }

                if (testNoun >= NounType.last)
                {
                    // bad noun
                    szActionDescription += "I don't know what \"" + noun_str + "\" is.\n";
                    return false;
                }
            }

            noun = testNoun;
            return true;
        }

        /// <summary>
        /// Sends the verb code from input_command to its handler; several verbs share handlers
        /// through small wrappers. The per-turn update runs after every dispatch, so even an
        /// inventory check or a refused action advances the countdowns.
        /// </summary>
        private void do_command(int verb, NounType noun)
        {
            switch (verb)
            {
                case 0: verb_feel(noun); break;
                case 1: verb_get(noun); break;
                case 2: verb_drop(noun); break;
                case 3: verb_turn(noun); break;
                case 4: verb_crawl(noun); break;
                case 5: verb_walk(noun); break;
                case 6: verb_run(noun); break;
                case 7: verb_climb(noun); break;
                case 8: verb_dig(noun); break;
                case 9: verb_look(noun); break;
                case 10: verb_burn(noun); break;
                case 11: verb_light(noun); break;
                case 12: verb_tie(noun); break;
                case 13: verb_bandaid(noun); break;
                case 14: verb_stand(noun); break;
                case 15: verb_scream(noun); break;
                case 16: verb_yell(noun); break;
                case 17: verb_unlock(noun); break;
                case 18: verb_attack(noun); break;
                case 19: verb_list(noun); break;
                case 20: verb_swim(noun); break;
                case 21: verb_open(noun); break;
                case 22: verb_lift(noun); break;
                case 23: verb_sniff(noun); break;
                case 24: verb_smell(noun); break;
                case 25: verb_cut(noun); break;
                case 26: verb_take(noun); break;
                case 27: case 28: ShowInventory(); break;
                case 29: verb_lie(noun); break;
                case 30: verb_let(noun); break;
                case 31: verb_go(noun); break;
                case 32: verb_untie(noun); break;
            }
            UpdateDisplayForTurn();
        }

        /// <summary>
        /// Turns a noun into an object index, with 0 for nouns that name no object, such as
        /// directions, WALL, ALL or none. Callers either check for 0 or rely on the dummy never
        /// being carried or present. For ROPE and CORD, which cover several objects, carried
        /// chooses whether to look among the player's possessions or on the floor here.
        /// </summary>
        private int MapNounToObject(NounType noun, bool carried)
        {
            // convert noun to object index (nouns that apply to multiple objects
            // are mapped to the object that's being carried or is present)

            switch (noun)
            {
                case NounType.PACK: return 1;
                case NounType.ROPE:
                    // The dangling end (14) is chosen only when it is found where the rope itself
                    // (2) is not; otherwise the rope is chosen.
                    if ((carried && ob[14].BeingCarried && !ob[2].BeingCarried)
                        || (!carried && (ob[14].room == cp) && (ob[2].room != cp)))
                        return 14;
                    return 2;
                case NounType.DIRT: return 3;
                case NounType.WELL: return 16;
                case NounType.WALL:
                case NounType.FLOOR: return 0;
                case NounType.LAMP: return 6;
                case NounType.MATCH: return 7;
                case NounType.SHOVEL: return 8;
                case NounType.TREASURE:
                case NounType.CHEST: return 9;
                case NounType.BANDAIDS: return 10;
                case NounType.CUT:
                case NounType.ALL:
                case NounType.EVERYTHING: return 0;
                case NounType.GLASS: return 6;
                case NounType.BODY: return 11;
                case NounType.MOUND: return 3;
                case NounType.KEY: return 12;
                case NounType.BOX: return 10;
                case NounType.MATCHES: return 7;
                case NounType.BACKPACK: return 1;
                case NounType.BONES:
                case NounType.SKELETON: return 13;
                case NounType.FUR:
                case NounType.CREATURE: return 15;
                case NounType.TUNNEL: return 19;
                case NounType.CAVEIN: return 3;
                case NounType.BEAR:
                case NounType.RUG: return 15;
                case NounType.FORWARD:
                case NounType.RIGHT:
                case NounType.BACKWARD:
                case NounType.LEFT:
                case NounType.UP:
                case NounType.DOWN: return 0;
                case NounType.PIT: return 16;
                case NounType.OBJECT:
                case NounType.AIR: return 0;
                case NounType.DANGLING: return 14;
                case NounType.STICK: return 4;
                case NounType.CORD:
                    // Prefers the dry cord 17, then the waterlogged piece 18, then the uncut cord
                    // 5. It checks the requested location first, then anything present; if none is
                    // found it falls back to 5.
                    if ((carried && ob[17].BeingCarried) 
                        || (!carried && (ob[17].room == cp)))
                        return 17;
                    else if ((carried && ob[18].BeingCarried)
                        || (!carried && (ob[18].room == cp)))
                        return 18;
                    else if ((carried && ob[5].BeingCarried) 
                        || (!carried && (ob[5].room == cp)))
                        return 5;
                    else if (ob[17].Present)
                        return 17;
                    else if (ob[18].Present)
                        return 18;
                    else 
                        return 5;
                case NounType.GO: return 0;
                case NounType.SHARDS: return 6;
                default: return 0;
            }
        }

        /// <summary>
        /// Picks up one object and returns false when the caller should stop taking more: the hands
        /// or pack are full, or a heavy object now pins the player. Only one object can be held. If
        /// it is the pack (index 1), new items go into the pack; if the hands are empty, the new
        /// item is held; otherwise nothing more fits. Taking either the rope or the object it is
        /// tied to brings the other along to the same place.
        /// </summary>
        private bool TakeObject(int o)
        {
            // return false if player can't carry another object

            int n = 0;
            // Finds the lowest-indexed held object. Since only one can be held, n is that object
            // or 0.
            for (int k = 1; k < ob.Length; k++)
            {
                if (ob[k].room == IN_HANDS)
                {
                    n = k;
                    break;
                }
            }

            // Holding anything other than the pack blocks taking, including taking the pack
            // itself, so the pack has to be picked up with empty hands to be any use.
            if (n > 1)
            {
                // already carrying something
                szActionDescription += "You've no way to carry anything else.\n";
                return false;
            }
            else if (n == 1)
            {
                int j = 0;
                for (int k = 1; k < ob.Length; k++)
                {
                    if (ob[k].room == IN_PACK)
                    {
                        j++;
                    }
                }

                // More than six packed items means full, so the pack holds at most seven. These
                // checks run before the weight checks, so a full pack is reported even for an
                // object that could not be lifted anyway.
                if (j > 6)
                {
                    // backpack is full
                    szActionDescription += "Your backpack is full.  Try: LIST ALL\n";
                    return false;
                }
            }

            if (ob[o].takeType == adventure_object.TakeType.CantBeMoved)
            {
                // heavier than a car!
                szActionDescription += "The " + ob[o].name + " is impossible to pick up.\n";
                // Returning true lets a take-all loop skip objects that cannot be moved and go on.
                return true;		// continue
            }
            else if (ob[o].takeType == adventure_object.TakeType.TooHeavyToCarry)
            {
                // too heavy
                ob[o].room = PINNING_PLAYER;
                // The heavy object lands on the player, who cannot move until they drop it.
                // Returning false stops a take-all.
                movementMode = MovementMode.Immobile;
                ShowImmobilizedMessage();
                return false;
            }
            else
            {
                // can take, but has to go in pack...

                szActionDescription += "You pick up the " + ob[o].name + ".\n";

                // The pack itself always goes to the hands, and so does anything taken while the
                // hands are empty.
                if ((o != 1) && (n == 1))
                {
                    // not backpack object, and have backpack
                    szActionDescription += "You put it in your pack.\n";
                    ob[o].room = IN_PACK;
                }
                else
                {
                    ob[o].room = IN_HANDS;
                }

                // Taking the tied object carries the rope with it into the same hand or pack slot,
                // and the hanging end of the rope leaves play.
                if (ropeTiedToObject == o)
                {
                    ob[14].room = LIMBO;
                    szActionDescription += "You also pick up the rope tied to it.\n";
                    ob[2].room = ob[o].room;
                }
                // Taking the rope moves the tied object to wherever the rope went, which is the
                // pack when one is held.
                if ((o == 2) && (ropeTiedToObject != 0))			// always INTO hands...
                {
                    ob[14].room = LIMBO;
                    szActionDescription += "You also pick up the " + ob[ropeTiedToObject].name + " it's tied to.\n";
                    ob[ropeTiedToObject].room = ob[o].room;
                }
                // Lifting the shovel clears the well opening, so a later fall drops straight into
                // the water.
                if (o == 8)
                    shovelJammed = false;		// lifting it off the opening

                // Picking up the broken glass can start the bleeding countdown.
                CheckForCut(o);

                return true;		// continue
            }
        }

        /// <summary>
        /// Takes a named object from the player's room. For ALL or EVERYTHING it takes each object
        /// here in index order, stopping at the first TakeObject that returns false. An immobile
        /// player can take nothing.
        /// </summary>
        private void verb_take(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " what?\n";
                return;
            }

            if (movementMode == MovementMode.Immobile)
            {
                // trapped
                ShowImmobilizedMessage();
                return;
            }

            if ((noun == NounType.ALL) || (noun == NounType.EVERYTHING))
            {
                bool theres_something_here = false;
                for (int i = 1; i < ob.Length; i++)
                {
                    if (ob[i].room == cp)
                    {
                        theres_something_here = true;
                        if (!TakeObject(i))
                            break;
                    }
                }
                if (!theres_something_here)
                {
                    szActionDescription += "There is nothing here to pick up.\n";
                    return;
                }
            }
            else
            {
                if (noun == NounType.OBJECT)
                {
                    szActionDescription += "You'll have to say which object you want to pick up.\n";
                    return;
                }

                int i = MapNounToObject(noun, false);

                // 0 means the noun names nothing that can be taken, such as a direction.
                if (i == 0)
                {
                    GiveNegativeAnswer();
                    return;
                }
                else if (ob[i].BeingCarried)
                {
                    szActionDescription += "You're already carrying a " + ob[i].name + ".\n";
                    return;
                }
                else if (ob[i].room != cp)
                {
                    szActionDescription += "You don't feel any " + noun_str + " here.\n";
                    return;
                }
                else
                {
                    TakeObject(i);
                }
            }
        }

        /// <summary>
        /// GET UP and GET DOWN change posture; any other noun is handled as TAKE. MovementMode
        /// values are ordered, so &gt;= Standing means the player is already up.
        /// </summary>
        private void verb_get(NounType noun)
        {
            if (noun == NounType.UP)
            {
                if (movementMode == MovementMode.Immobile)
                {
                    // trapped
                    ShowImmobilizedMessage();
                    return;
                }
                else if (movementMode >= MovementMode.Standing)
                {
                    GiveNegativeAnswer();
                }
                else
                {
                    movementMode = MovementMode.Standing;
                    GiveAffirmativeAnswer();
                }
            }
            else if (noun == NounType.DOWN)
            {
                if (movementMode == MovementMode.Immobile)
                {
                    // trapped
                    ShowImmobilizedMessage();
                    return;
                }
                else if (movementMode == MovementMode.LyingDown)
                {
                    szActionDescription += "You are already as low as you can go.\n";
                }
                else
                {
                    movementMode = MovementMode.LyingDown;
                    GiveAffirmativeAnswer();
                }
            }
            else
            {
                verb_take(noun);
            }
        }

        /// <summary>
        /// Reports a pinning object first, then the one held object. When the held object is the
        /// pack it lists the pack's contents, and it adds what the rope is tied to. Pack items are
        /// laid out using a running width that counts each name plus three for the ".  " separator,
        /// starting a new line before any name that would push past 77 characters.
        /// </summary>
        private void ShowInventory()
        {
            bool pinned = false;
            int i;
            for (i = 0; i < ob.Length; i++)
            {
                if (ob[i].room == PINNING_PLAYER)
                {
                    szActionDescription += "You're holding a " + ob[i].name + ", which is pinning you down.\n";
                    pinned = true;
                    break;
                }
            }

            bool stuff_in_backpack = false;
            for (int j = 0; j < ob.Length; j++)
            {
                if (ob[j].room == IN_HANDS)
                {
                    // carrying something
                    szActionDescription += "You are carrying a " + ob[j].name;
                    stuff_in_backpack = false;
                    // check for what's inside pack
                    if (ob[1].room == IN_HANDS)
                    {
                        // pack is not pinning player
                        int num_in_pack = 0;
                        for (int k = 0; k < ob.Length; k++)
                        {
                            if (ob[k].room == IN_PACK)
                            {
                                // describe object in pack
                                if (!stuff_in_backpack)
                                {
                                    stuff_in_backpack = true;
                                    szActionDescription += ", which contains:\n";
                                }
                                // Example: with 60 characters already on the line, a 25-character
                                // name gives 85, so a newline comes first and the count restarts
                                // from 0.
                                if (ob[k].name.Length + num_in_pack > 77)
                                {
                                    szActionDescription += "\n";
                                    num_in_pack = 0;
                                }
                                szActionDescription += ob[k].name + ".  ";
                                num_in_pack += ob[k].name.Length + 3;
                            }
                        }
                    }
                    if (stuff_in_backpack)
                        szActionDescription += "\n";
                    else
                        szActionDescription += ".\n";

                    if (ob[2].BeingCarried && (ropeTiedToObject != 0))
                    {
                        szActionDescription += "The rope is tied to the " + ob[ropeTiedToObject].name + ".\n";
                    }
                    // Only the first held object is described, which is the only one TakeObject
                    // allows.
                    return;
                }
            }
            // A pinned player with empty hands has already been told about the pinning object, so
            // the empty-hands line is skipped.
            if (!pinned)
                szActionDescription += "You're not carrying anything.\n";
        }

        /// <summary>
        /// Puts the object in the player's room, and dropping the pinning object lets the player
        /// lie free again. A dropped pack keeps its contents, which stop counting as carried
        /// because the pack is no longer held.
        /// </summary>
        private void DropObject(int o)
        {
            szActionDescription += "You drop the " + ob[o].name + ".\n";

            if (ob[o].room == PINNING_PLAYER && movementMode == MovementMode.Immobile)
                movementMode = MovementMode.LyingDown;

            ob[o].room = cp;
        }

        /// <summary>
        /// Drops one named object or everything carried. While hanging in the well (well here and
        /// player immobile), carried items cannot be dropped. Naming the thing being held onto lets
        /// go instead: the shovel, or the rope when it hangs from the shovel it is tied to.
        /// </summary>
        private void verb_drop(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " what?\n";
                return;
            }

            if (noun == NounType.ALL || noun == NounType.EVERYTHING)
            {
                bool carrying_something = false;
                // Scanning by index drops the pack (1) first. After that, packed items no longer
                // count as carried, so they stay inside the dropped pack.
                for (int i = 1; i < ob.Length; i++)
                {
                    if (ob[i].BeingCarried)
                    {
                        DropObject(i);
                        carrying_something = true;
                    }
                }
                if (!carrying_something)
                    szActionDescription += "You're not carrying anything.\n";
                return;
            }

            // Searches carried objects, so ROPE resolves to whichever part of the rope the player
            // has.
            int obIndex = MapNounToObject(noun, true);

            if (!ob[obIndex].BeingCarried)
            {
                if ((ob[16].room == cp) && (movementMode == MovementMode.Immobile))
                {
                    // in well
                    bool bDropped;

                    bDropped = (noun == NounType.SHOVEL);
                    // ob[14] in room 25 with the rope tied to the shovel means the player hangs by
                    // the rope; then only ROPE or DANGLING lets go, not SHOVEL.
                    if ((ob[14].room == 25) && (ropeTiedToObject == 8))
                        bDropped = (noun == NounType.ROPE || noun == NounType.DANGLING);

                    if (bDropped)
                    {
                        szActionDescription += "You let go of the " + noun_str + " and fall.\n";
                        LandInWater();
                        return;
                    }
                }

                szActionDescription += "You don't have any " + noun_str + ".\n";
            }
            else
            {
                if ((ob[16].room == cp) && (movementMode == MovementMode.Immobile))
                {
                    // Both hands are busy holding on, so nothing can be dropped.
                    ShowImmobilizedMessage();
                    return;
                }
                DropObject(obIndex);
            }
        }

        /// <summary>
        /// In the dark, looking tells nothing. Direction nouns FORWARD through DOWN get the
        /// darkness line, and every other noun gets a refusal.
        /// </summary>
        private void verb_look(NounType noun)
        {
            if ((noun < NounType.FORWARD) || (noun > NounType.DOWN))
                GiveNegativeAnswer();
            else
            {
                szActionDescription += "It is pitch dark.\n";
            }
        }

        /// <summary>
        /// Opening the chest while carrying the brass key releases the paper-wrapped stick onto the
        /// floor. The chest counts as already open while the stick or the tunnel is anywhere but
        /// LIMBO, and that test comes before the key check.
        /// </summary>
        private void verb_open(NounType noun)
        {
            if (noun != NounType.TREASURE && noun != NounType.CHEST)
            {
                GiveNegativeAnswer();
                return;
            }

            if (ob[9].room != cp)
            {
                szActionDescription += "You don't feel any " + noun_str + " here.\n";
                return;
            }

            // When an explosion away from the mound puts the stick back in LIMBO without opening
            // the tunnel, this test passes again and another stick can appear.
            if (ob[4].room != LIMBO || ob[19].room != LIMBO)
            {
                szActionDescription += "It is already open.\n";
                return;
            }

            if (!ob[12].BeingCarried)
            {
                szActionDescription += "It's locked, and you don't have anything to unlock it with.\n";
                return;
            }

            szActionDescription += "You hear a click and a pop from the chest, then the sound of something rolling\n" +
                "out onto the floor.\n";
            ob[4].room = cp;
        }

        /// <summary>
        /// Digging the floor only does something on the well bottom (room 26), where the uncut cord
        /// lies buried until it is found. Digging an object requires it to be present, and only the
        /// mound gets a real answer.
        /// </summary>
        private void verb_dig(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " what?\n";
                return;
            }

            // FORWARD through UP are refused, but DOWN falls through and means the floor.
            if (noun >= NounType.FORWARD && noun <= NounType.UP)
            {
                GiveNegativeAnswer();
                return;
            }

            if (noun == NounType.FLOOR || noun == NounType.DOWN)
            {
                if (cp != 26)
                {
                    GiveNegativeAnswer();
                    return;
                }

                szActionDescription += "You rake your hand through the muck,\n";
                // The cord is found only while both its uncut form (5) and its waterlogged piece
                // (18) are in LIMBO, so it can be dug up once.
                if (ob[5].room != LIMBO || ob[18].room != LIMBO)
                {
                    szActionDescription += "but find nothing.\n";
                }
                else
                {
                    szActionDescription += "and feel " + ob[5].description + ".\n";
                    ob[5].room = cp;
                }
                return;
            }

            int obIndex = MapNounToObject(noun, false);
            if (obIndex == 0)
            {
                GiveNegativeAnswer();
            }
            else if (!ob[obIndex].Present)
            {
                szActionDescription += "There's no " + noun_str + " here to " + verb_str + ".\n";
            }
            else if (obIndex == 3)
            {
                // pile of dirt
                szActionDescription += "You dig a little way through the dirt, but quickly hit a jumble of solid rock\n" +
                    "a little way below. These rocks are wedged too tightly and won't budge.\n";
            }
            else
            {
                szActionDescription += "Wow! Terrific " + noun_str + ", man!\n";
            }
        }

        /// <summary>
        /// rnd.Next(1, 10) returns 1 to 9 because the upper bound is exclusive, so every draw hits
        /// one of the nine replies.
        /// </summary>
        private void GiveNegativeAnswer()
        {
            int n = rnd.Next(1, 10);

            switch (n)
            {
                case 1: szActionDescription += "Don't be silly.\n"; break;
                case 2: szActionDescription += "That's stupid.\n"; break;
                case 3: szActionDescription += "No way dum-dum.\n"; break;
                case 4: szActionDescription += "No magic allowed here.\n"; break;
                case 5: szActionDescription += "Try something different.\n"; break;
                case 6: szActionDescription += "Be sensible.\n"; break;
                case 7: szActionDescription += "There are better possibilities you haven't tried yet.\n"; break;
                case 8: szActionDescription += "You're not thinking!\n"; break;
                case 9: szActionDescription += "Calm down, don't panic.\n"; break;
            }
        }

        /// <summary>
        /// Uses the same 1 to 9 draw as GiveNegativeAnswer, over nine positive replies.
        /// </summary>
        private void GiveAffirmativeAnswer()
        {
            int n = rnd.Next(1, 10);

            switch (n)
            {
                case 1: szActionDescription += "Ok.\n"; break;
                case 2: szActionDescription += "All right.\n"; break;
                case 3: szActionDescription += "Done.\n"; break;
                case 4: szActionDescription += "Nice move.\n"; break;
                case 5: szActionDescription += "Good. Keep it up.\n"; break;
                case 6: szActionDescription += "Now you're cooking.\n"; break;
                case 7: szActionDescription += "Isn't this exciting!\n"; break;
                case 8: szActionDescription += "By your command.\n"; break;
                case 9: szActionDescription += "Hang in there babe!\n"; break;
            }
        }

        /// <summary>
        /// Explains why the player cannot act: they are hanging in the well, by the rope or the
        /// shovel (using the same rope test as verb_drop), or lying under a pinning object. The
        /// general heavy-object line covers an immobile player when no object has PINNING_PLAYER.
        /// </summary>
        private void ShowImmobilizedMessage()
        {
            if (ob[16].room == cp && movementMode == MovementMode.Immobile)
            {
                szActionDescription += "You are hanging from ";
                if (ob[14].room == 25 && ropeTiedToObject == 8)
                    szActionDescription += "the dangling end of the rope.\n";
                else
                    szActionDescription += "the shovel.\n";
            }
            else
            {
                int i = FirstObjectInRoom(PINNING_PLAYER);

                if (i == 0)
                    szActionDescription += "You are lying under something very heavy.\n";
                else
                    szActionDescription += "You are lying under a very heavy " + ob[i].name + ".\n";
            }
        }

        /// <summary>
        /// The fur rug is a creature. When disturbed it throws the player to a random other grid
        /// cell that is not the well's, with a random facing, lying down. It then moves to an empty
        /// cell that is neither the old nor the new player cell. Since its room is overwritten and
        /// the player is set lying down, this also ends any pinning by the bear.
        /// </summary>
        private void BearBoot()
        {
            szActionDescription += "It rises ponderously and moves away into the darkness,\n";
            szActionDescription += "growling and knocking you aside as it goes.\n";

            int oldcp = cp;
            do
            {
                // Only grid cells 0 to 24 are drawn, and the loop rejects the starting cell and
                // the well's cell. The new cell may hold other objects.
                cp = rnd.Next(0, 25);
            }
            while ((cp == oldcp) || ob[16].room == cp);     // whew!  don't toss into the well!

            // randomize the player's direction?
            direction = rnd.Next(0, 4);
            movementMode = MovementMode.LyingDown;

            // move bear somewhere else too

            int nrand;
            do
            {
                nrand = rnd.Next(0, 25);
            }
            while ((nrand == oldcp) || (nrand == cp) || (FirstObjectInRoom(nrand) != 0));

            ob[15].room = nrand;
        }

        /// <summary>
        /// Starts a 10-turn bleed from the glass only when bleeding is 0, so a cut that is still
        /// bleeding or already bandaged (-1) blocks any new one.
        /// </summary>
        private void CheckForCut(int o)
        {
            if ((o == 6) && (bleedingTurnsRemaining == 0))
            {
                // first bleeding cut
                szActionDescription += "Ouch!  You've cut yourself badly on a jagged piece of the glass.\n";
                bleedingTurnsRemaining = 10;
            }
        }

        /// <summary>
        /// Describes an object by touch, then adds state details: whether the pack has contents,
        /// what the rope is tied to, whether the shovel is jammed. Touching the rug wakes the bear,
        /// and touching anything else goes through the glass-cut check.
        /// </summary>
        private void FeelObject(int o)
        {
            szActionDescription += "You feel " + ob[o].description + "\n";

            if (o == 1)		// pack
            {
                int contents = 0;
                for (int i = 0; i < ob.Length; i++)
                    if (ob[i].room == IN_PACK)
                        contents++;

                if (contents > 0)
                    szActionDescription += "The pack feels lumpy, like there's something in it.\n";
            }
            else if (o == 2 && ropeTiedToObject != 0)
            {
                szActionDescription += "It is tied to a " + ob[ropeTiedToObject].name + ".\n";
            }
            else if (o == 8 && shovelJammed)
            {
                szActionDescription += "It is jammed across an opening in the floor.\n";
            }
            else if (o == 15)		// rug
            {
                BearBoot();
            }
            else
                CheckForCut(o);
        }

        /// <summary>
        /// Exploration by touch. FLOOR (also reached by DOWN and OBJECT) feels every object in the
        /// room. WALL and the four turn directions test for a wall ahead using the same edge rules
        /// as MoveAhead. Other nouns feel one present object, while FEEL ALL, EVERYTHING and
        /// BACKPACK show the inventory.
        /// </summary>
        private void verb_feel(NounType noun)
        {
            // first adjust pronouns

            if (noun == NounType.DOWN || noun == NounType.OBJECT)
                noun = NounType.FLOOR;

            switch (noun)
            {
                case NounType.none:
                    szActionDescription += verb_str + " what?\n";
                    break;
                case NounType.PACK:
                    // A held pack lists its contents; a pack on the floor nearby is felt like any
                    // other object.
                    if (ob[1].room == IN_HANDS)
                        ShowInventory();
                    else if (!ob[1].Present)
                        szActionDescription += "You don't feel any " + noun_str + " here.\n";
                    else
                        FeelObject(1);
                    break;
                case NounType.ALL:
                case NounType.EVERYTHING:
                case NounType.BACKPACK:
                    // do list
                    ShowInventory();
                    break;
                case NounType.FLOOR:
                    // Hanging over the well, there is no floor within reach.
                    if ((ob[16].room == cp) && (movementMode == MovementMode.Immobile))
                    {
                        szActionDescription += "You feel a yawning chasm of emptiness beneath you.\n";
                        break;
                    }
                    List<int> o = new List<int>();
                    for (int i = 0; i < ob.Length; i++)
                    {
                        if (ob[i].room == cp)
                            o.Add(i);
                    }
                    // An empty room describes its surface, which differs at the water (25) and on
                    // the muddy bottom (26).
                    if (o.Count == 0)
                    {
                        // rock floor
                        if (cp == 25)
                            szActionDescription += "You feel shockingly icy water with floating debris.\n";
                        else if (cp == 26)
                        {
                            szActionDescription += "You feel a slimy muddy bottom, with things that wriggle away.\n";
                            // The bump hints that the cord is still buried, using the same test as
                            // verb_dig.
                            if (ob[5].room == LIMBO && ob[18].room == LIMBO)
                                // "soft spot" if item not here
                                szActionDescription += "The mucky surface is almost completely smooth, except for a long thin bump.\n";
                            else
                                szActionDescription += "The mucky surface is almost completely smooth.\n";
                        }
                        else
                            szActionDescription += "You feel a rough dusty stone floor with scattered debris.\n";
                    }
                    else
                    {
                        foreach (int i in o)
                            FeelObject(i);
                    }
                    break;
                case NounType.WALL:
                    if (movementMode == MovementMode.Immobile)
                        ShowImmobilizedMessage();
                    else
                    {
                        int col = cp % 5;
                        int row = cp / 5;

                        // Off the grid (25 and 26) there is always a wall. On the grid, a wall is
                        // ahead when the player faces out of the 5 by 5 grid. Example: cp 9 is row
                        // 1, column 4, so facing 1 finds a wall.
                        if (cp > 24 || (direction == 0 && row == 0) || (direction == 1 && col == 4)
                            || (direction == 2 && row == 4) || (direction == 3 && col == 0))
                        {
                            szActionDescription += "You feel a very solid wall of rough-cut stone in front of you.\n";
                        }
                        else
                            szActionDescription += "You don't feel a wall in front of you.\n";
                    }
                    break;
                case NounType.FORWARD:
                case NounType.RIGHT:
                case NounType.BACKWARD:
                case NounType.LEFT:
                    if (movementMode == MovementMode.Immobile)
                        ShowImmobilizedMessage();
                    else
                    {
                        // Feeling in a direction first turns the player to face it, and the turn
                        // stays in effect; then it checks for a wall ahead.
                        TurnDirection(noun, true);
                        int aheadCol = cp % 5;
                        int aheadRow = cp / 5;

                        if (cp > 24 || (direction == 0 && aheadRow == 0) || (direction == 1 && aheadCol == 4)
                            || (direction == 2 && aheadRow == 4) || (direction == 3 && aheadCol == 0))
                        {
                            szActionDescription += "You feel a very solid wall of rough-cut stone.\n";
                        }
                        else
                            szActionDescription += "You feel nothing.\n";
                    }
                    break;
                case NounType.AIR:
                    // Under water nothing is printed.
                    if (breathingTurnsRemaining <= 0)
                        szActionDescription += "You make a very light breeze by passing your hand through the air.\n";
                    break;
                case NounType.UP:
                    szActionDescription += "You feel nothing.\n";
                    break;
                default:
                    int obIndex = MapNounToObject(noun, false);
                    if (!ob[obIndex].Present)
                        szActionDescription += "You don't feel any " + noun_str + " here.\n";
                    else
                        FeelObject(obIndex);
                    break;
            }
        }

        /// <summary>
        /// Moves the player to the well bottom and starts the breath countdown only if it is not
        /// already running, so sinking again does not restore air.
        /// </summary>
        private void SinkToTheBottom()
        {
            cp = 26;
            szActionDescription += "You sink down, down, down, until you mush into a slimy muddy bottom, with\n";
            szActionDescription += "things that wriggle away.\n";
            if (breathingTurnsRemaining == 0)
                breathingTurnsRemaining = 5;
        }

        /// <summary>
        /// True when any carried object is heavier than Light. The rope type is the exception: it
        /// sinks the player only when it is held outside the pack. Pinned and packed objects count
        /// as carried. Example: holding the pack with the matches inside sinks the player, but a
        /// pack holding only the rope does not.
        /// </summary>
        private bool WillSinkInWater()
        {
            // see if carrying anything which will cause player to sink in the drink...

            for (int i = 0; i < ob.Length; i++)
            {
                if (ob[i].BeingCarried && ob[i].takeType != adventure_object.TakeType.Light)
                    if (ob[i].takeType != adventure_object.TakeType.TooHeavyToSwimIfInPack || ob[i].room != IN_PACK)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Drops the player into the water at the surface, standing and with breath restored, and
        /// sinks them at once if they carry anything heavy.
        /// </summary>
        private void LandInWater()
        {
            szActionDescription += "With a tremendous splash, you plunge into shockingly icy water with floating\n";
            szActionDescription += "debris.\n";
            cp = 25;
            breathingTurnsRemaining = 0;
            movementMode = MovementMode.Standing;

            // see if sinking
            if (WillSinkInWater())
                SinkToTheBottom();
        }

        /// <summary>
        /// Handles a fall while the player is in the well's cell. A carried shovel jams across the
        /// opening. With a jammed shovel the player hangs on, by the rope if it is tied to the
        /// shovel, otherwise by the shovel, and becomes immobile. Without one they land in the
        /// water.
        /// </summary>
        private void FallInWell(bool deliberate)
        {
            if (deliberate)
                szActionDescription += "Geronimo!\n";
            else
            {
                szActionDescription += "It is pitch dark. As you step forward, your foot can't find any floor.\n";
                szActionDescription += "You step off into nothingness... (Oh \"well\", every game has its \"pitfalls\".)\n";
            }

            // Uh-oh!  Still in well even after moving to new room...
            fallenInWell = true;

            if (ob[8].BeingCarried)
            {
                szActionDescription += "The shovel clatters loudly as it jams across the opening.\n";
                // The shovel leaves the player's hands and stays in the well's cell.
                ob[8].room = cp;
                shovelJammed = true;
            }

            if (shovelJammed)
            {
                if (ropeTiedToObject == 8)
                {
                    // The rope goes to the well's cell and its dangling end to room 25; other
                    // handlers read this as hanging by the rope.
                    ob[2].room = cp;
                    szActionDescription += "You grab the rope just in time!\n";
                    ob[14].room = 25; // at the bottom of the well
                }
                else
                {
                    szActionDescription += "You hang onto the shovel for dear life.\n";
                }
                movementMode = MovementMode.Immobile;
            }
            else
                LandInWater();
        }

        /// <summary>
        /// Shared movement path for crawl, walk, run, swim and climb. TUNNEL or DOWN where the
        /// tunnel is wins the game, and WELL jumps in on purpose. FORWARD to LEFT turn and take a
        /// step; UP, DOWN and PIT pass the range check but only get "Huh?". An immobile player
        /// cannot move, and standing in the well's cell before any earlier fall makes the player
        /// fall.
        /// </summary>
        private void MoveDirection(NounType noun)
        {
            if (noun == NounType.TUNNEL || noun == NounType.DOWN)
            {
                if (ob[19].room == cp)
                {
                    szActionDescription += "You make your way into the newly-cleared tunnel.\n";
                    szActionDescription += "After following its contours for many yards, you turn a corner and see a faint\n";
                    szActionDescription += "light ahead. As you approach, the light gets brighter and brighter until at\n";
                    szActionDescription += "last you emerge into the full light of day!\n\n";
                    szActionDescription += "Congratulations! You made it!\n";
                    wonTheGame = true;
                    adventure_over();
                    return;
                }
            }

            if (noun == NounType.WELL)
            {
                // Rooms 25 and 26 are inside the well.
                if (cp == 25 || cp == 26)
                {
                    szActionDescription += "You're already in the well.\n";
                    return;
                }
                else if (ob[16].room != cp)
                {
                    szActionDescription += "There is no well here.\n";
                    return;
                }
                else
                {
                    FallInWell(true);
                    return;
                }
            }

            if (noun < NounType.FORWARD || noun > NounType.PIT)
            {
                // not any of the direction nouns
                GiveNegativeAnswer();
                return;
            }

            if (movementMode == MovementMode.Immobile)
            {
                ShowImmobilizedMessage();
                return;
            }

            // Reached, for example, when the player crawled into the well's cell lying down and
            // then stood up. After an earlier fall this trap no longer triggers.
            if (ob[16].room == cp && movementMode == MovementMode.Standing && !fallenInWell)
            {
                // fell in well
                FallInWell(false);
                return;
            }

            if (noun >= NounType.FORWARD && noun <= NounType.LEFT)
            {
                if (ob[16].room == cp)
                    // warn player if in well...
                    szActionDescription += "Edging your way carefully around the well,\n";

                TurnDirection(noun, true);
                // turnedFirst is false for FORWARD, so MoveAhead gives its own reply; after any
                // other turn, TurnDirection has already printed a message.
                MoveAhead(noun != NounType.FORWARD);
            }
            else
            {
                szActionDescription += "Huh?\n";
            }
        }

        /// <summary>
        /// Crawling is allowed when lying down or immobile, and MoveDirection refuses the immobile
        /// case. Crawling into the well's cell does not make the player fall in.
        /// </summary>
        private void verb_crawl(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " where?\n";
                return;
            }

            if (movementMode == MovementMode.Standing)
            {
                szActionDescription += "You can't. You're standing up.\n";
                return;
            }

            MoveDirection(noun);
        }

        /// <summary>
        /// Refused only when lying down. A standing or immobile player goes on to MoveDirection,
        /// and a standing player can fall into the well.
        /// </summary>
        private void verb_walk(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " where?\n";
                return;
            }

            if (movementMode == MovementMode.LyingDown)
            {
                szActionDescription += "You can't. You are lying on the floor.\n";
                return;
            }

            MoveDirection(noun);
        }

        /// <summary>
        /// Behaves exactly like verb_walk.
        /// </summary>
        private void verb_run(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " where?\n";
                return;
            }

            if (movementMode == MovementMode.LyingDown)
            {
                szActionDescription += "You can't. You are lying on the floor.\n";
                return;
            }

            MoveDirection(noun);
        }

        /// <summary>
        /// Handles the ways out: the tunnel, pulling up on the jammed shovel while hanging, and
        /// climbing the rope from the water. While hanging by the rope, CLIMB SHOVEL is refused,
        /// but CLIMB UP passes the same hanging test and pulls the player straight out.
        /// </summary>
        private void verb_climb(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " what?\n";
                return;
            }

            // special cases: 

            if (noun == NounType.TUNNEL || noun == NounType.DOWN)
            {
                if (ob[19].room == cp)
                {
                    MoveDirection(noun);
                    return;
                }
            }
            else if (noun == NounType.SHOVEL || noun == NounType.UP)
            {
                // Hanging means immobile with both the shovel and the well in the player's cell.
                if (movementMode == MovementMode.Immobile && ob[8].room == cp && ob[16].room == cp)
                {
                    if (noun == NounType.SHOVEL && ob[14].room == 25)	// hanging onto rope?  then not shovel
                    {
                        szActionDescription += "You can't. You're hanging onto the rope with both hands.\n";
                        return;
                    }
                    szActionDescription += "You pull yourself out of the well and crawl onto the stone floor.\n";
                    movementMode = MovementMode.LyingDown;
                    return;
                }
            }
            if (noun == NounType.DOWN)
            {
                if (movementMode == MovementMode.Immobile && ob[8].room == cp && ob[16].room == cp)
                {
                    szActionDescription += "You're suspended in midair.  It's too precarious to climb down.\n";
                    return;
                }
            }

            switch (noun)
            {
                case NounType.ROPE:
                case NounType.UP:
                    // The dangling end sits in room 25, so the first test matches a player at the
                    // water surface, and the second covers a player hanging by the rope. Either
                    // way they end up lying in the well's cell, and the next update clears the
                    // cold countdown because cp is below 25 again.
                    if (ob[14].room == cp			// then climb dangling end
                        || (movementMode == MovementMode.Immobile && ob[16].room == cp && ob[14].room == 25 && ob[8].room == ob[16].room)
                        )
                    {
                        szActionDescription += "You clamber up the rope until you reach the shovel, then pull yourself out of\n";
                        szActionDescription += "the well and crawl onto the stone floor.\n";
                        cp = ob[16].room;
                        movementMode = MovementMode.LyingDown;
                    }
                    else
                    {
                        if (noun == NounType.UP)
                        {
                            // trying to climb an abstraction
                            if (cp == 26)
                                szActionDescription += "You can't climb walls under water.\n";
                            else
                                szActionDescription += "You don't feel anything here you can climb up.\n";
                        }
                        else if (ob[2].Present)
                            szActionDescription += "The rope is just lying there.\n";     // rope was dropped
                        else
                            szActionDescription += "There is no rope here to " + verb_str + ".\n";
                    }
                    break;
                default:
                    GiveNegativeAnswer();
                    break;
            }
        }

        private void verb_burn(NounType noun)
        {
            verb_light(noun);
        }

        /// <summary>
        /// Lighting a match needs the matches carried and the player off the well bottom; BURN is
        /// the same command. It flashes the screen, and the dropped match only matters when the
        /// stick lies on the floor here. Then the waterlogged cord fizzles into its short wet
        /// piece, the dry cord starts the two-turn fuse, or, with no cord here, the stick explodes
        /// at once. The matches are never used up.
        /// </summary>
        private void verb_light(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " what?\n";
                return;
            }

            switch (noun)
            {
                case NounType.MATCH:
                case NounType.MATCHES:
                    if (!ob[7].BeingCarried)
                    {
                        szActionDescription += "You haven't any " + noun_str + ".\n";
                    }
                    else if (cp == 26)
                    {
                        szActionDescription += "You can't light a match under water.\n";
                    }
                    else
                    {
                        // The flash animation hides the input box until it ends.
                        textBox1.Visibility = Visibility.Hidden;
                        blindingLightStep = 1;
                        animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
                        animationTimer.Start();

                        szActionDescription += "Your eyes have adjusted to the dark so well that the matchlight temporarily\n";
                        szActionDescription += "blinds you! As your eyes adjust to the glare, you can just make out the drab\n";
                        szActionDescription += "gray stone of the walls. Then the match starts to burn your fingers, and you\n";
                        szActionDescription += "instinctively drop it.\n";

                        if (ob[16].room == cp && movementMode == MovementMode.Immobile)		// fell into well...
                            szActionDescription += "It dwindles into the distance below you and goes out in midair,\n" +
                                "returning you to darkness.\n";
                        else if (cp == 25)		// breathing water
                            szActionDescription += "It hits the water and goes out, returning you to darkness.\n";
                        else
                        {
                            if (ob[4].room == cp)
                            {
                                szActionDescription += "The lit match falls onto the ";
                                // The uncut cord burns down to its wet end and becomes the
                                // waterlogged piece (18), which also stops it from being dug up
                                // again.
                                if (ob[5].room == cp)
                                {
                                    // wet end of cord
                                    szActionDescription += ob[5].name + ".\n";
                                    szActionDescription += "The flame races down its length, then hits the waterlogged part and fizzles.\n";
                                    ob[5].room = LIMBO;
                                    ob[18].room = cp;
                                }
                                else if (ob[17].room == cp)
                                {
                                    // dry end of cord
                                    szActionDescription += ob[17].name + ".\n";
                                    szActionDescription += "The flame races down its length toward the " + ob[4].name + "...\n";

                                    // Set to two rather than one because the update in this same
                                    // turn uses up one count.
                                    fuseBurningTurnsRemaining = 2;
                                }
                                else
                                {
                                    // immediate boom
                                    szActionDescription += ob[4].name + ".\n";
                                    szActionDescription += "It catches fire and explodes! You are blown to smithereens.\n";
                                    szActionDescription += "Dying is not the only way out.\n";
                                    adventure_over();
                                }
                            }
                            else
                                szActionDescription += "It hits the ground and goes out, returning you to darkness.\n";
                        }
                    }
                    break;
                default:
                    szActionDescription += "You can't " + verb_str + " a " + noun_str + ".\n";
                    break;
            }

        }

        /// <summary>
        /// Ties the carried rope to another carried object and records that object in
        /// ropeTiedToObject. Nouns for fixed things, groups and directions are refused first, bear
        /// nouns wake the bear, and ROPE alone asks which object to tie it to. Heavy objects count
        /// as carried only while they pin the player, and both they and the pack are refused as
        /// targets.
        /// </summary>
        private void verb_tie(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " to what?\n";
                return;
            }

            // reject nouns that nothing can be tied to
            if ((noun > NounType.ROPE && noun <= NounType.FLOOR)
                || (noun >= NounType.CUT && noun <= NounType.EVERYTHING)
                || (noun == NounType.MOUND || noun == NounType.TUNNEL
                    || noun == NounType.CAVEIN || noun == NounType.GO)
                || (noun >= NounType.FORWARD && noun < NounType.STICK))
                GiveNegativeAnswer();
            else if (noun == NounType.ROPE)
            {
                // Only reports the rope's state; tying needs a second object to be named.
                if (ob[2].BeingCarried == false)
                    szActionDescription += "You don't have any " + noun_str + ".\n";

                else if (ropeTiedToObject != 0)
                    szActionDescription += "It's already tied to the " + ob[ropeTiedToObject].name + ".\n";
                else
                    szActionDescription += "Say again, but specify what you want to tie the rope to.\n";
            }
            else if (noun == NounType.RUG || noun == NounType.BEAR
                    || noun == NounType.FUR || noun == NounType.CREATURE)
            {
                if (ob[15].room != cp)
                    szActionDescription += "You don't feel any " + noun_str + " here.\n";
                else
                {
                    szActionDescription += "Before you can tie anything to the " + noun_str + ",\n";
                    BearBoot();
                }
            }
            else
            {
                // Searches carried objects, so the target must be held or in the pack.
                int obIndex = MapNounToObject(noun, true);
                if (obIndex == 0 || ob[obIndex].BeingCarried == false)
                    szActionDescription += "You don't have any " + noun_str + ".\n";
                else if (ropeTiedToObject == obIndex)
                    szActionDescription += "It's already tied to the rope.\n";
                else if (ob[2].BeingCarried == false)
                    szActionDescription += "You don't have anything to tie to it.\n";
                else if (ropeTiedToObject != 0)
                    szActionDescription += "You don't have an untied rope to tie to it.\n";
                else if (ob[obIndex].takeType == adventure_object.TakeType.TooHeavyToCarry)
                    szActionDescription += "The " + ob[obIndex].name + " is too big to tie the rope to.\n";
                else if (obIndex == 1)
                    szActionDescription += "The " + ob[obIndex].name + " is too roomy to tie the rope to.\n";
                else
                {
                    // all is okay...
                    ropeTiedToObject = obIndex;
                    szActionDescription += "The " + ob[2].name + " is now tied to the " + ob[obIndex].name + ".\n";
                }
            }
        }

        /// <summary>
        /// BANDAID CUT works with the bandaids carried or lying here. Setting -1 stops the bleeding
        /// countdown and, because CheckForCut needs 0, prevents any later cut.
        /// </summary>
        private void verb_bandaid(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " what?\n";
                return;
            }

            if (!ob[10].Present)
                szActionDescription += "You don't have any bandaids.\n";
            else switch (noun)
                {
                    case NounType.CUT:
                        if (bleedingTurnsRemaining < 1)
                            szActionDescription += "You don't have any cuts that need tending to.\n";
                        else
                        {
                            bleedingTurnsRemaining = -1;
                            GiveAffirmativeAnswer();
                        }
                        break;
                    default:
                        GiveNegativeAnswer();
                        break;
                }
        }

        /// <summary>
        /// STAND and STAND UP are handled as GET UP.
        /// </summary>
        private void verb_stand(NounType noun)
        {
            if (noun == NounType.none || noun == NounType.UP)
            {
                verb_get(NounType.UP);
            }
            else if (noun == NounType.DOWN)
            {
                szActionDescription += "But cap'n, we're not at Red Alert!\n";
            }
            else
            {
                GiveNegativeAnswer();
            }
        }

        private void verb_scream(NounType noun)
        {
            verb_yell(noun);
        }

        /// <summary>
        /// Turns relative to the current facing by the noun's offset from FORWARD: 0, 1, 2 or 3
        /// quarter turns clockwise. Example: facing 3 and turning RIGHT gives (3 + 1) % 4 = 0. With
        /// doSomethingAfterward the caller carries out the follow-up action, so only a turn message
        /// is given, and none at all for FORWARD.
        /// </summary>
        private void TurnDirection(NounType noun, bool doSomethingAfterward)
        {
            if (noun >= NounType.FORWARD && noun <= NounType.LEFT)
            {
                direction += ((int)noun - (int)NounType.FORWARD);
                direction %= 4;

                if (doSomethingAfterward)
                {
                    if (noun != NounType.FORWARD)				// "GO forward" shouldn't say "You turn forward, then go forward."
                        szActionDescription += "You turn " + noun_str + ", then " + verb_str + " forward.\n";
                }
                else
                    GiveAffirmativeAnswer();
            }
            else
            {
                szActionDescription += "Huh?\n";
            }
        }

        /// <summary>
        /// Takes one step in the facing direction on the 5 by 5 grid, refusing at the edges and in
        /// the water, then reports what is in the new cell. Entering the well's cell while standing
        /// makes the player fall in only the first time; crawling there just gives a warning.
        /// </summary>
        private void MoveAhead(bool turnedFirst)
        {

            if (cp > 24)			// off in never-never land (but well *is* over into that)
                szActionDescription += "You crash into something solid.\n";
            else
            {
                // Example: cp 13 is column 3, row 2, and facing 2 moves the player to 18.
                int col = cp % 5;
                int row = cp / 5;

                if ((direction == 0 && row == 0) || (direction == 1 && col == 4) ||
                    (direction == 2 && row == 4) || (direction == 3 && col == 0))
                {
                    szActionDescription += "You crash into something solid.\n";
                }
                else
                {
                    switch (direction)
                    {
                        case 0: cp -= 5; break;
                        case 1: cp++; break;
                        case 2: cp += 5; break;
                        case 3: cp--; break;
                    }

                    var things_in_new_room = ObjectsInRoom(cp);

                    if (things_in_new_room.Count <= 0)
                    {
                        // After a turn, TurnDirection has already described the move, so no extra
                        // reply is added.
                        if (!turnedFirst)
                            GiveAffirmativeAnswer();
                    }
                    else
                    {
                        if (!things_in_new_room.Contains(16))
                        {
                            // no well here
                            if (things_in_new_room.Count == 1)
                                szActionDescription += "You stumble on an object.\n";
                            else
                                szActionDescription += "You stumble on " + things_in_new_room.Count + " objects.\n";
                        }
                        else if (movementMode == MovementMode.Standing)
                        {
                            // Fall in well...
                            if (fallenInWell)
                                szActionDescription += "Woops, you nearly fell in the well again!\n";
                            else
                                FallInWell(false);
                        }
                        else
                            szActionDescription += "It is pitch dark. As you crawl forward, your hand can't find any floor.\n";
                    }
                }
            }
        }

        /// <summary>
        /// TURN RIGHT, BACKWARD and LEFT change the facing; other nouns get fixed replies and
        /// change nothing. Nouns at or after BONES in enum order, FORWARD among them, fall to the
        /// default and are called too heavy, while earlier ones such as PACK or KEY get an
        /// affirmative reply.
        /// </summary>
        private void verb_turn(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " what?\n";
            }
            else if ((noun >= NounType.WELL && noun <= NounType.FLOOR)
                || noun == NounType.CUT
                || noun == NounType.TUNNEL
                || (noun >= NounType.UP && noun <= NounType.PIT))
            {
                GiveNegativeAnswer();
            }
            else if (noun >= NounType.RIGHT && noun <= NounType.LEFT)
            {
                TurnDirection(noun, false);
            }
            else switch (noun)
                {
                    case NounType.DIRT:
                    case NounType.CHEST:
                    case NounType.BODY:
                    case NounType.MOUND:
                        szActionDescription += "It's too heavy.\n";
                        break;
                    default:
                        if (noun >= NounType.BONES)
                            szActionDescription += "It's too heavy.\n";
                        else
                            GiveAffirmativeAnswer();
                        break;
                }
        }

        /// <summary>
        /// Shouting is blocked on the well bottom. Otherwise it startles the bear out of the room
        /// if it is here, or brings a distant growl.
        /// </summary>
        private void verb_yell(NounType noun)
        {
            if (cp == 26)
            {
                // player is under water...
                szActionDescription += "You are under water, in case you didn't notice.\n";
                return;
            }

            if (noun == NounType.none)
                szActionDescription += "You bellow at the top of your lungs.\n";
            else
                szActionDescription += "You bellow \"" + noun_str + "!\" at the top of your lungs.\n";

            if (ob[15].room == cp)
            {
                szActionDescription += "The noise startles something in the room with you!\n";
                BearBoot();
            }
            else
                szActionDescription += "You hear an answering growl from somewhere out in the darkness.\n";

        }

        private void verb_unlock(NounType noun)
        {
            verb_open(noun);
        }

        #region  Save/Load Methods
        /// <summary>
        /// Writes one value per line: the 20 object rooms in index order, then ten turn-state
        /// fields. verb_load reads them back in the same order, so the two must always change
        /// together. Booleans are written as True or False, which bool.Parse accepts. The win and
        /// game-over flags and any running animation are not saved.
        /// </summary>
        internal void verb_save()
        {
            var savedialog = new Microsoft.Win32.SaveFileDialog();
            savedialog.DefaultExt = ".sav";
            savedialog.Filter = "Save files (.sav)|*.sav";

            var result = savedialog.ShowDialog();

            if (result == true)
            {
                var filename = savedialog.FileName;

                StreamWriter file;

                try
                {
                    // If the file cannot be created, the error goes into the narration and the
                    // save stops.
                    file = new StreamWriter(filename);
                }
                catch (Exception e)
                {
                    szActionDescription += "Error creating file \"" + filename + "\":\n" + e.Message + "\n";
                    return;
                }

                for (int i = 0; i < ob.Length; i++)
                {
                    file.WriteLine(ob[i].room);
                }
                file.WriteLine(cp);
                file.WriteLine(bleedingTurnsRemaining);
                file.WriteLine(breathingTurnsRemaining);
                file.WriteLine(hypothermiaTurnsRemaining);
                file.WriteLine(direction);
                file.WriteLine((int)movementMode);
                file.WriteLine(ropeTiedToObject);
                file.WriteLine(fallenInWell);
                file.WriteLine(shovelJammed);
                file.WriteLine(fuseBurningTurnsRemaining);

                file.Flush();
                file.Close();
            }
        }

        /// <summary>
        /// Setting it redraws at once, so the debug grid appears or disappears immediately.
        /// </summary>
        internal bool DebugMode
        {
            get { return debugMode; }
            set { debugMode = value; this.InvalidateVisual(); }
        }


        /// <summary>
        /// A successful load clears the game-over flag, and the input is re-enabled only if it was
        /// hidden, such as after a death. A loaded game is never shown as won.
        /// </summary>
        internal void LoadGame()
        {
            // verb_load returns false both for a cancelled dialog and after a read error. After a
            // read error it has already ended the game, so the game-over flag and the hidden input
            // stay as they are.
            if (verb_load())
            {
                adventureIsOver = false;
                if (textBox1.Visibility != Visibility.Visible)
                {
                    textBox1.Visibility = Visibility.Visible;
                    textBox1.Focus();
                    if (owner != null)
                        owner.EnableSaveGameMenuItem(true);
                }
            }
            wonTheGame = false;
            // Object positions may have changed, so the debug grid is rebuilt before redrawing.
            UpdateDebugModeDisplay();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Reads the save format written by verb_save, in the same order. A read or parse failure
        /// after the file opens ends the game, because the fields read before the bad line have
        /// already replaced the live state. On success the narration restarts with "Game restored."
        /// and reminders of any running countdowns.
        /// </summary>
        private bool verb_load()
        {
            var openDlg = new Microsoft.Win32.OpenFileDialog();

            openDlg.DefaultExt = ".sav";
            openDlg.Filter = "Save files (.sav)|*.sav";

            var result = openDlg.ShowDialog();

            if (result == true)
            {
                var filename = openDlg.FileName;

                StreamReader file;

                string szInput;

                try
                {
                    file = new StreamReader(filename);
                }
                catch (Exception e)
                {
                    szActionDescription += "Could not open \"" + filename + "\":\n" + e.Message + "\n";
                    return false;
                }

                try
                {
                    for (int i = 0; i < ob.Length; i++)
                    {
                        szInput = file.ReadLine();
                        // Every line must parse. A short or malformed file throws and is handled
                        // by the catch below.
                        ob[i].room = int.Parse(szInput);
                    }
                    szInput = file.ReadLine();
                    cp = int.Parse(szInput);
                    szInput = file.ReadLine();
                    bleedingTurnsRemaining = int.Parse(szInput);
                    szInput = file.ReadLine();
                    breathingTurnsRemaining = int.Parse(szInput);
                    szInput = file.ReadLine();
                    hypothermiaTurnsRemaining = int.Parse(szInput);
                    szInput = file.ReadLine();
                    direction = int.Parse(szInput);
                    szInput = file.ReadLine();
                    movementMode = (MovementMode)int.Parse(szInput);
                    szInput = file.ReadLine();
                    ropeTiedToObject = int.Parse(szInput);
                    szInput = file.ReadLine();
                    fallenInWell = bool.Parse(szInput);
                    szInput = file.ReadLine();
                    shovelJammed = bool.Parse(szInput);
                    szInput = file.ReadLine();
                    fuseBurningTurnsRemaining = int.Parse(szInput);

                    // done reading

                    file.Close();
                    // Replaces rather than appends, so the history from before the load is
                    // dropped.
                    szActionDescription = "Game restored.\n";

                    if (bleedingTurnsRemaining > 0)
                        szActionDescription += "As a reminder, you have a badly bleeding cut.\n";

                    // Drowning is reported in preference to the cold, even though both counters
                    // may be running.
                    if (breathingTurnsRemaining > 0)
                        szActionDescription += "As a reminder, you're holding your breath under water.\n";
                    else if (hypothermiaTurnsRemaining > 0)
                        szActionDescription += "As a reminder, you're in some pretty cold water.\n";

                    if (fuseBurningTurnsRemaining > 0)
                        szActionDescription += "As a reminder, you've just lit a rapidly-burning cord that's lying here touching\n" +
                            "a paper-wrapped stick....\n";
                }
                catch (Exception e)
                {
                    file.Close();
                    szActionDescription += "Error reading \"" + filename + "\":\n" + e.Message + "\n";
                    adventure_over();
                    return false;
                }
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Only the bear can be attacked, and attacking it in its room just makes it throw the
        /// player elsewhere. A bear that pins the player counts as carried and gets its own
        /// message.
        /// </summary>
        private void verb_attack(NounType noun)
        {
            int obIndex = MapNounToObject(noun, false);

            if (obIndex != 15)
            {
                GiveNegativeAnswer();
            }
            else if (ob[obIndex].BeingCarried)
            {
                szActionDescription += "You can't move.  What with the " + noun_str + " on top of you and all.\n";
            }
            else if (ob[obIndex].room != cp)
            {
                szActionDescription += "There is no " + noun_str + " here.\n";
            }
            else
            {
                BearBoot();
            }
        }

        /// <summary>
        /// LIST works like FEEL except for the bear nouns, so LIST ALL shows the inventory without
        /// touching the creature.
        /// </summary>
        private void verb_list(NounType noun)
        {
            if (noun == NounType.FUR || noun == NounType.CREATURE || noun == NounType.BEAR || noun == NounType.RUG)
            {
                GiveNegativeAnswer();
            }
            else
            {
                verb_feel(noun);
            }
        }

        /// <summary>
        /// Swimming works only in the water. FORWARD to LEFT go through MoveDirection, which runs
        /// into the well wall. UP from the bottom reaches the surface unless carried weight sinks
        /// the player, and DOWN at the surface sinks them.
        /// </summary>
        private void verb_swim(NounType noun)
        {
            if (noun == NounType.none)
            {
                szActionDescription += verb_str + " where?\n";
                return;
            }
            else if (cp < 25 || noun < NounType.FORWARD || noun > NounType.DOWN)
            {
                GiveNegativeAnswer();
                return;
            }
            else if (noun < NounType.UP)
            {
                MoveDirection(noun);
            }
            else if ((cp == 25 && noun == NounType.UP) || (cp == 26 && noun == NounType.DOWN))
            {
                GiveNegativeAnswer();
            }
            else if (cp == 25 || WillSinkInWater())
            {
                if (noun != NounType.DOWN)
                    szActionDescription += "You try to swim, but something is weighing you down.\n";
                // On the bottom the running breath count is kept, because SinkToTheBottom only
                // starts it from 0.
                SinkToTheBottom();
            }
            else
            {
                szActionDescription += "You gasp for breath at the surface of shockingly icy water with floating\n";
                szActionDescription += "debris.\n";
                cp = 25;
                // Reaching the surface restores breath, while the cold countdown keeps running as
                // long as the player stays in the water.
                breathingTurnsRemaining = 0;
            }
        }

        private void verb_lift(NounType noun)
        {
            verb_take(noun);
        }

        private void verb_sniff(NounType noun)
        {
            verb_smell(noun);
        }

        /// <summary>
        /// Nothing can be smelled while holding breath. Non-object nouns, and a missing noun, give
        /// the room's general smell, chosen by whether the corpse or the bear is present. Object
        /// nouns need the object present and get a fixed line for each index.
        /// </summary>
        private void verb_smell(NounType noun)
        {
            if (breathingTurnsRemaining > 0)
            {
                szActionDescription += "You can't smell anything under water.\n";
                return;
            }

            int obIndex = MapNounToObject(noun, false);
            // 0 covers non-object nouns such as AIR, and also a missing noun, since
            // MapNounToObject returns 0 for none.
            if (obIndex == 0)
            {
                if (cp == 25)
                    szActionDescription += "The water smells surprisingly fresh for being down here so long.\n";
                else
                    szActionDescription += "The air smells dank and vaguely moldy.\n";

                if (ob[11].Present)
                {
                    // stinky corpse
                    szActionDescription += "The stench of death permeates this room.\n";
                }
                else if (ob[15].Present)
                {
                    // creature smell
                    szActionDescription += "A musky aroma emanates from nearby.\n";
                }
                else
                {
                    szActionDescription += "You detect distant whiffs of musk and decay.\n";
                }
            }
            else if (!ob[obIndex].Present)
            {
                // doesn't smell
                szActionDescription += "There is no " + noun_str + " here to " +  verb_str + ".\n";
            }
            else switch(obIndex) {
                case 1: szActionDescription += "It carries the weak scent of well-used leather.\n"; break;
                case 2: case 14: szActionDescription += "It smells like abacá hemp.\n"; break;
                case 3: szActionDescription += "It smells dusty, as though it stopped being soil long ago.\n"; break;
                case 4: szActionDescription += "It reeks of nitroglycerin.\n"; break;
                case 5: case 17: szActionDescription += "It smells vaguely like pentaerythritol tetranitrate.\n"; break;
                case 7: szActionDescription += "You can still smell the sulfur on the tips of the matches.\n"; break;
                case 8: szActionDescription += "The dirt on the shovel blade smells quite old.\n"; break;
                case 9: szActionDescription += "You smell a tiny hint of wood rot, but not enough to imply that this chest\n" +
                    "is in any danger of falling apart.\n"; break;
                case 10: szActionDescription += "They smell like plastic and cheap adhesive.\n"; break;
                case 11: szActionDescription += "The odor of decay makes you retch.\n"; break;
                case 12: szActionDescription += "The brass still smells as fresh as the day it was cut.\n"; break;
                case 13: szActionDescription += "The bones are odorless and quite dry.\n"; break;
                case 15:	szActionDescription += "A fouler smelling creature could not possibly exist.\n" ; break;
                case 16: szActionDescription += "You smell the scent of fresh water below.\n"; break;
                case 18: szActionDescription += "It smells vaguely like damp pentaerythritol tetranitrate.\n"; break;
                case 19: szActionDescription += "It smells like ... freedom!\n"; break;
                // Reached for the broken glass (6), the one object without a line of its own.
                default: szActionDescription += "It smells like every other " + ob[obIndex].name + " you've ever encountered.\n"; break;
            }
        }

        /// <summary>
        /// With the broken glass carried, CUT CORD splits the uncut cord. The dry part (17) takes
        /// its place in the hands or pack, and the waterlogged piece (18) falls to the floor.
        /// </summary>
        private void verb_cut(NounType noun)
        {
            if (noun == NounType.none)
                szActionDescription += verb_str + " what?\n";
            else if (!ob[6].BeingCarried)
                szActionDescription += "You've nothing sharp enough to cut with.\n";
            else switch (noun)
            {
                case NounType.CORD:
                    if (ob[17].BeingCarried || ob[18].BeingCarried)
                        szActionDescription += "It's already been cut pretty short.\n";
                    else if (!ob[5].BeingCarried)
                        szActionDescription += "You aren't carrying a " + noun_str + ".\n";
                    else
                    {
                        szActionDescription += "Using a piece of broken glass, you carefully slice the waterlogged end\n" +
                            "off from the rest of the cord. The severed piece falls to the floor.\n";
                        ob[17].room = ob[5].room;
                        ob[5].room = LIMBO;
                        ob[18].room = cp;
                    }
                    break;
                default:
                    GiveNegativeAnswer();
                    break;
            }
        }

        /// <summary>
        /// LIE DOWN is accepted only when standing on the grid; being immobile or in the water
        /// prevents it.
        /// </summary>
        private void verb_lie(NounType noun)
        {
            if (noun == NounType.none)
                szActionDescription += "No, that dress DOESN'T make you look fat.\n";
            else if (noun != NounType.DOWN)
                GiveNegativeAnswer();
            else if (movementMode == MovementMode.LyingDown)
                szActionDescription += "You are already lying down.\n";
            else if (movementMode != MovementMode.Standing)
                szActionDescription += "You aren't standing up.\n";
            else if (cp == 25 || cp == 26)
                szActionDescription += "You're immersed in ice cold water.\n";
            else
            {
                movementMode = MovementMode.LyingDown;
                GiveAffirmativeAnswer();
            }
        }

        /// <summary>
        /// LET GO only has an effect while hanging in the well, and it drops the player into the
        /// water. The message names the rope or the shovel using the same hanging test as
        /// verb_drop.
        /// </summary>
        private void verb_let(NounType noun)
        {
            if (noun != NounType.GO)
                GiveNegativeAnswer();
            else if (ob[16].room != cp || movementMode != MovementMode.Immobile)
                szActionDescription += "You let go, just like your Zen master taught you. It doesn't help.\n";
            else
            {
                szActionDescription += "You let go of the " + ((ob[14].room == 25 && ropeTiedToObject == 8) ? ob[2].name : ob[8].name) + " and fall.\n";
                LandInWater();
            }
        }

        /// <summary>
        /// Only explains which movement verbs exist; it moves nothing.
        /// </summary>
        private void verb_go(NounType noun)
        {
            szActionDescription += "You'll have to say how you want to go -- crawl, walk, run, swim, or climb.\n";
        }

        /// <summary>
        /// Untying needs the rope present and tied. If the rope is carried, it falls to the floor
        /// while the object it was tied to stays where it is. From the water only the dangling end
        /// is present, and it is out of reach.
        /// </summary>
        private void verb_untie(NounType noun)
        {
            if (!ob[2].Present)
            {
                if (ob[14].Present)
                    szActionDescription += "The tied end of the rope is out of reach.\n";
                else
                    szActionDescription += "There isn't any rope here to untie.\n";
            }
            else if (ropeTiedToObject == 0)
            {
                szActionDescription += "The rope isn't tied to anything.\n";
            }
            else
            {
                szActionDescription += "You untie the rope from the " + ob[ropeTiedToObject].name + ".\n";
                // A rope already lying here stays where it is.
                if (ob[2].room != cp)
                {
                    // rope that was attached also falls off
                    szActionDescription += "The loose rope falls to the ground.\n";
                    ob[2].room = cp;
                }
                ropeTiedToObject = 0;
            }
        }

        /// <summary>
        /// Ends play by hiding input and disabling saving. A successful load makes the game
        /// playable again.
        /// </summary>
        private void adventure_over()
        {
            adventureIsOver = true;
            // Hiding the box stops input. animationTimer_Tick will not show it again because
            // adventureIsOver is now set.
            textBox1.Visibility = Visibility.Hidden;
            if (owner != null)
                owner.EnableSaveGameMenuItem(false);
            szActionDescription += "\n\nThe adventure has ended.\n\n";
        }

        /// <summary>
        /// Plain data for one object. The reference back to the control lets the two properties
        /// read where the pack is and which room the player is in. Because this is a struct, an
        /// assignment such as ob[i].room = x changes the array element directly, while a copy held
        /// in a local variable would not change the table.
        /// </summary>
        internal struct adventure_object
        {
            private MainUserControl muCtrl;

            public string name;
            public int room;
            public string description;
            public TakeType takeType;

            /// <summary>
            /// Ordered by weight. Light never sinks a swimmer, TooHeavyToSwimIfInPack sinks only
            /// outside the pack, and TooHeavyToSwim always sinks. TooHeavyToCarry pins any player
            /// who takes it, and CantBeMoved cannot be taken at all.
            /// </summary>
            public enum TakeType
            {
                Light = 0,
                TooHeavyToSwimIfInPack = 1,
                TooHeavyToSwim = 2,
                TooHeavyToCarry = 3,
                CantBeMoved = 4,
            };

            public adventure_object(MainUserControl owner, string theName, string theDescription, TakeType theTakeType)
            {
                muCtrl = owner;
                name = theName;
                // Every object starts out of play, and initialize_game places the ones that are
                // scattered.
                room = LIMBO;
                description = theDescription;
                takeType = theTakeType;
            }

            public bool BeingCarried
            {
                get
                {
                    // Packed objects count only while the pack is held, so dropping the pack takes
                    // its contents out of the player's possession along with it.
                    return (room == IN_HANDS || room == PINNING_PLAYER
                        || (room == IN_PACK && muCtrl.ob[1].room == IN_HANDS));
                }
            }

            public bool Present
            {
                get
                {
                    // Present means within reach: carried, or in the player's room.
                    return (BeingCarried || room == muCtrl.cp);
                }
            }
        };

        /// <summary>
        /// Ordered so comparisons such as &gt;= Standing work. The numeric value is what the save
        /// file stores.
        /// </summary>
        private enum MovementMode
        {
            Immobile = 0,
            LyingDown = 1,
            Standing = 2
        };

        #region Noun codes

        // the codes for all the nouns
        private enum NounType
        {
            /// <summary>
            /// none means no noun was typed. The other values double as indexes into szNouns, and
            /// several handlers test ranges such as FORWARD to DOWN, so the order must not change.
            /// </summary>
            none = -1,
            PACK = 0,
            ROPE = 1,
            DIRT = 2,
            WELL = 3,
            WALL = 4,
            FLOOR = 5,
            LAMP = 6,
            MATCH = 7,
            SHOVEL = 8,
            TREASURE = 9,
            CHEST = 10,            // 9..10 = chest or treasure
            BANDAIDS = 11,
            CUT = 12,
            ALL = 13,
            EVERYTHING = 14,       // 13..14 = all or everything
            GLASS = 15,
            BODY = 16,
            MOUND = 17,
            KEY = 18,
            BOX = 19,
            MATCHES = 20,
            BACKPACK = 21,
            BONES = 22,
            SKELETON = 23,         // 22..23 = bones or skeleton
            FUR = 24,
            CREATURE = 25,         // 24..25 = fur or creature
            TUNNEL = 26,
            CAVEIN = 27,           // 26..27 = tunnel or cavein
            BEAR = 28,
            RUG = 29,              // 28..29 = bear or rug
            FORWARD = 30,
            RIGHT = 31,
            BACKWARD = 32,
            LEFT = 33,
            UP = 34,
            DOWN = 35,             // 30..35 = direction nouns
            PIT = 36,
            OBJECT = 37,
            AIR = 38,
            DANGLING = 39,
            STICK = 40,
            CORD = 41,
            GO = 42,
            SHARDS = 43,
            /// <summary>
            /// Sentinel that ends the parser's search; it equals the number of noun words.
            /// </summary>
            last = 44
        }
        #endregion
    }
}
