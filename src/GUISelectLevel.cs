/*
 * Builds and drives a level-select screen: a grid with one button per level index, three to a row,
 * each row under a "World n" banner, plus a cash readout. Levels after Game.Instance.CreditsLevel
 * cost GamerCash. Their purchase state lives in _buyLevels, which is taken from
 * GamerClass.Instance.BoughtLevels and written back there when the screen is left by goBack or by
 * loading a level. The constructor lays out every button and registers the screen for ticks. While
 * _inMenu holds, ProcessTick installs input through SetupInputMap whenever no move arrives, and
 * turns stick and button presses into the Move methods, Select or goBack. The Move methods clamp
 * the selection with levelConstrainments and scroll the grid one row at a time, while Select hands
 * off to OnSelected, which either buys the chosen level or loads it.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Platform;
using GarageGames.Torque.Materials;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Sound;
using GarageGames.Torque.T2D;
using GarageGames.Torque.XNA;

namespace DalteFen
{
    /// <summary>
    /// Acts as its own tick object: the constructor adds it to ProcessList, OnRemoveFromFolder
    /// removes it, and canSelect decides whether ProcessTick acts on input at all.
    /// </summary>
    class GUISelectLevel : GUIBitmap, IGUIScreen, ITickObject
    {

        /// <summary>
        /// Cash readout; OnSelected hides it while rewriting the text, and ProcessTick shows it
        /// again at the end of every tick.
        /// </summary>
        private GUIText cashText;
        /// <summary>
        /// One button per level, added in level order, so a list index, the button's getID and the
        /// level number are the same value.
        /// </summary>
        List<Level_Select_Button> _levelChoices;
        /// <summary>
        /// One "World n" banner per row of three buttons; the Move methods scroll these together
        /// with the buttons.
        /// </summary>
        List<GUIText> _levelBanners;
        /// <summary>
        /// Purchase entries for the levels after CreditsLevel: entry k belongs to level
        /// CreditsLevel + 1 + k, which is the offset every lookup here subtracts.
        /// </summary>
        private List<BuyableLevel> _buyLevels;
        /// <summary>
        /// Index into _levelChoices of the focused button; the Move methods keep it between 0 and
        /// levelConstrainments().
        /// </summary>
        int _currentSelection;
        /// <summary>
        /// Row and column counters used only while the constructor names and places buttons;
        /// numWorld starts at 0 and numLevel runs from 1 to 3.
        /// </summary>
        int numWorld;
        int numLevel;
        /// <summary>
        /// Layout cursor holding the previously placed button's position and size, both zero before
        /// the first button; lastButtonSize.Y is also part of the scroll step.
        /// </summary>
        private Vector2 lastButtonPosition;
        private Vector2 lastButtonSize;
        /// <summary>
        /// Size of the first banner only; added to the last button's height and 25, it gives the
        /// scroll distance, which matches one row's pitch when all banners are the same height.
        /// </summary>
        private Vector2 lastTextSize;

        /// <summary>
        /// Pad and keyboard state from the end of the previous tick, so ProcessTick acts on a press
        /// or a stick flick once rather than on every tick it is held.
        /// </summary>
        private GamePadState previousState;
        private KeyboardState previousKeyboard;

        public List<BuyableLevel> BuyableLevels
        {
            get { return _buyLevels; }
            set { _buyLevels = value; }
        }

        /// <summary>
        /// Gate for input in ProcessTick: cleared while a choice is handled or the screen is left,
        /// and set again by SetupInputMap or by a completed purchase.
        /// </summary>
        private bool canSelect = true;

        /// <summary>
        /// Builds the whole grid once; after that, only the positions, focus, bitmaps and labels of
        /// the existing buttons change.
        /// </summary>
        public GUISelectLevel()
        {
            Name = "GuiSelectLevel";

            GUIBitmapStyle bitmapStyle = new GUIBitmapStyle();
            bitmapStyle.SizeToBitmap = false;
            bitmapStyle.PreserveAspectRatio = true;
            GUITextStyle normalText = new GUITextStyle();
            normalText.FontType = "data\\font\\MenuFont.spritefont";
            normalText.TextColor[CustomColor.ColorBase] = Color.Black;
            normalText.SizeToText = true;
            normalText.Alignment = TextAlignment.JustifyLeft;

            Style = bitmapStyle;
            Bitmap = "data\\images\\mainMenu";
            Size = new Vector2(1024, 768);
            Position = new Vector2(0, 0);
            _levelChoices = new List<Level_Select_Button>();
            _levelBanners = new List<GUIText>();

            GUIStyle transparent = new GUIStyle();
            transparent.IsOpaque = false;

            _currentSelection = 0;
            numWorld = 0;
            numLevel = 1;

			// Purchase state is built fresh only when none was saved; otherwise the saved list is
			// reused, so earlier purchases survive rebuilding this screen.
			if (GamerClass.Instance.BoughtLevels == null || GamerClass.Instance.BoughtLevels.Count == 0)
			{
				_buyLevels = new List<BuyableLevel>();
                // Entries are named from world 9 level 2 upward, three levels per world, and
                // priced by world: the first three are Level_9-2 and Level_9-3 at 300 and
                // Level_10-1 at 400, and worlds past 13 cost 0.
                int tempWorld = 9; int tempLevel = 2;
                for (int i = Game.Instance.CreditsLevel + 1; i < Game.Instance.TotalLevels; i++)
                {
                    int tempCost = 0;
                    if (tempWorld == 9) tempCost = 300;
                    else if (tempWorld == 10) tempCost = 400;
                    else if (tempWorld == 11) tempCost = 500;
                    else if (tempWorld == 12) tempCost = 600;
                    else if (tempWorld == 13) tempCost = 1000;
                    addBuyableLevel("Level_" + tempWorld + "-" + tempLevel, i, tempCost, false);
					tempLevel++;
					if (tempLevel > 3) { tempWorld++; tempLevel = 1; }
                }
			}
			else
			{
				_buyLevels = GamerClass.Instance.BoughtLevels;
			}

            GUITextStyle _cashStyle = new GUITextStyle();
            _cashStyle.FontType = "data\\font\\MenuFont.spritefont";
            _cashStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            _cashStyle.SizeToText = true;
            _cashStyle.Alignment = TextAlignment.JustifyLeft;

            cashText = new GUIText();
            cashText.Name = "CashText";
            cashText.Position = new Vector2(700,25);
            cashText.Style = _cashStyle;
            cashText.Text = "Cash: " + GamerClass.Instance.GamerCash;
            cashText.Visible = true;
            cashText.Folder = this;

			// Each pass places the button for level i, left to right in rows of three, and starts
			// a new row with its banner every third level.
			for (int i = 0; i < Game.Instance.TotalLevels; i++)
            {
                string levelCost = "";
                /* Creates buttons with bitmaps of levels that the player has access to. Also adds level labels at the beginning
                 * of every row. Finally adds a delegate function to handle press event, and clears all default focus, assigning
                 * initial focus to first button object */
                GUIBitmapStyle _targetStyle = new GUIBitmapStyle();
                _targetStyle.HasBorder = false;
                GUIBitmap levelPng = new GUIBitmap();
                levelPng.Style = _targetStyle;
                levelPng.Position = new Vector2(56, 44);
                levelPng.HorizSizing = HorizSizing.Center;
                levelPng.VertSizing = VertSizing.Center;

                // A level is locked when it lies past the bought run or more than one past the
                // highest completed level. For example, with CreditsLevel 5, highestLevelCompleted
                // 8 and the first two entries bought, levels up to 7 are open and level 8 is
                // locked.
                int boughtModifier = firstUnboughtLevel();
                if (i > Game.Instance.CreditsLevel + boughtModifier || i > Game.Instance.highestLevelCompleted + 1)
                {
                    if (GamerClass.Instance.CompletedGame)
                    {
                        // A locked button shows its price only after the game is completed, and
                        // only for the level just after the highest completed one; the price comes
                        // from the entry at offset i - (CreditsLevel + 1).
                        if (i == (Game.Instance.highestLevelCompleted + 1))
                        {
                            levelCost = "Buy: $" + _buyLevels[i - (Game.Instance.CreditsLevel + 1)].LevelCost;
                            levelPng.Bitmap = "data\\images\\Level_Button_locked.png";
                        }
                        else
                        {
                            levelPng.Bitmap = "data\\images\\Level_Button_Locked.png";
                        }
                    }
                    else
                    {
                        levelPng.Bitmap = "data\\images\\Level_Button_Locked.png";
                    }
                }
                else
                {
                    levelPng.Bitmap = "data\\images\\Level_Button_Unlocked.png";
                }

                levelPng.Visible = true;

                Level_Select_Button newButton;
                // Both values start at zero, so this branch runs only for the first button: banner
                // "World 0" goes at (45, 25) and the button at x 80 just below it.
                if (lastButtonPosition.X == 0 && lastButtonSize.X == 0)
                {
                    GUIText newBanner = new GUIText();
                    newBanner.Name = "World " + numWorld;
                    newBanner.Position = new Vector2(45, 25);
                    newBanner.Style = normalText;
                    newBanner.Text = "World " + numWorld;
                    newBanner.Visible = true;
                    newBanner.Folder = this;

                    _levelBanners.Add(newBanner);
                    lastTextSize = newBanner.Size;

                    Vector2 buttonPosition = new Vector2(80, newBanner.Position.Y + newBanner.Size.Y);
                    newButton = new Level_Select_Button(levelCost, levelPng, buttonPosition, i);
                    lastButtonPosition = newButton.Position;
                }
                else if (numLevel == 1)
                {
                    // New row: the banner sits 25 below the previous row's buttons and the button
                    // sits below the banner, so rows are button height + banner height + 25 apart.
                    GUIText newBanner = new GUIText();
                    newBanner.Name = "World " + numWorld;
                    newBanner.Position = new Vector2(45, lastButtonPosition.Y + lastButtonSize.Y + 25);
                    newBanner.Style = normalText;
                    newBanner.Text = "World " + numWorld;
                    newBanner.Visible = true;
                    newBanner.Folder = this;
                    _levelBanners.Add(newBanner);

                    Vector2 buttonPosition = new Vector2(80, lastButtonPosition.Y + lastButtonSize.Y + newBanner.Size.Y + 25);
                    newButton = new Level_Select_Button(levelCost, levelPng, buttonPosition, i);
                    lastButtonPosition = new Vector2(newButton.Position.X, newButton.Position.Y);
                }
                else
                {
                    // Same row, 25 to the right of the previous button; for example, buttons 100
                    // wide starting at x 80 land at x 205 and then x 330.
                    Vector2 buttonPosition = new Vector2(lastButtonPosition.X + lastButtonSize.X + 25, lastButtonPosition.Y);
                    newButton = new Level_Select_Button(levelCost, levelPng, buttonPosition, i);
                    lastButtonPosition = new Vector2(newButton.Position.X, lastButtonPosition.Y);
                }
                newButton.Folder = this;
                // Names run Level_0-1, Level_0-2, Level_0-3, Level_1-1 and so on; OnSelected
                // passes this name to Game.Instance.loadLevel.
                newButton.Name = "Level_" + numWorld + "-" + numLevel;

                // Every button gets the same handler, so calling any button's delegate runs
                // OnSelected, which finds the target level itself.
                newButton.OnSelectedDelegate = new OnButtonSelected(OnSelected);
                newButton.OnGainFocus(null);
                _levelChoices.Add(newButton);

                lastButtonSize = newButton.Size;
                    
                numLevel++;
                if (numLevel > 3)
                {
                    numWorld++;
                    numLevel = 1;
                }
            }
            // Each button received focus while it was built; clearing them all and then focusing
            // only the current one leaves a single highlight.
            for (int i = 0; i < _levelChoices.Count; i++)
                _levelChoices[i].OnLoseFocus(null);
            _levelChoices[_currentSelection].OnGainFocus(null);

            // From here on, ProcessTick runs each tick until OnRemoveFromFolder removes this
            // object.
            ProcessList.Instance.AddTickCallback(this, this);

            // While this is set, ProcessTick calls SetupInputMap on any tick that brings no move.
            Game.Instance._inMenu = true;
        }

        /// <summary>
        /// The level is the getID of the first button whose Selected flag is set, or 0 if none is.
        /// Levels up to CreditsLevel load directly. A later level is bought if it is affordable and
        /// unbought, loaded if it is already bought, and otherwise nothing happens, so canSelect
        /// stays as Select left it.
        /// </summary>
        private void OnSelected()
        {
            int currentChoice = 0;
            foreach (Level_Select_Button btn in _levelChoices)
            {
                if (btn.Selected)
                {
                    currentChoice = btn.getID;
                    break;
                }
            }
            if (currentChoice > Game.Instance.CreditsLevel)
            {
                // Buying needs the cash to stay at or above zero after paying: with 350 cash, a
                // 300 level leaves 50 and is bought, while a 400 level is refused.
                if (GamerClass.Instance.GamerCash - _buyLevels[currentChoice - Game.Instance.CreditsLevel - 1].LevelCost >= 0 & !_buyLevels[currentChoice - Game.Instance.CreditsLevel - 1].IsBought)
                {
                    GamerClass.Instance.GamerCash -= _buyLevels[currentChoice - Game.Instance.CreditsLevel - 1].LevelCost;
                    // Hidden while the text changes; ProcessTick makes it visible again at the end
                    // of the tick.
                    cashText.Visible = false;
                    cashText.Text = "Cash: " + GamerClass.Instance.GamerCash;
                    _buyLevels[currentChoice - Game.Instance.CreditsLevel - 1].IsBought = true;
                    _levelChoices[currentChoice].Image.Bitmap = "data\\images\\Level_Button_Unlocked.png";
                    _levelChoices[currentChoice].ButtonText = "";
                    // Re-enables the input that Select switched off, so the player can now pick
                    // the level just bought.
                    canSelect = true;
                }
                else if (_buyLevels[currentChoice - Game.Instance.CreditsLevel - 1].IsBought)
                {
                    canSelect = false;
                    // Leaving for a level pops the input map and saves purchases to GamerClass for
                    // the next level-select screen. It also clears _inMenu, so ProcessTick stops
                    // reinstalling input.
                    InputManager.Instance.PopInputMap(InputMap);
                    GamerClass.Instance.BoughtLevels = _buyLevels;
                    Game.Instance.Music.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                    Game.Instance.loadLevel(_levelChoices[currentChoice].Name, _currentSelection);
                    Game.Instance._inMenu = false;
                }
            }
            else
            {
                canSelect = false;
                // Same hand-off for a level that needs no purchase.
                InputManager.Instance.PopInputMap(InputMap);
                GamerClass.Instance.BoughtLevels = _buyLevels;
                Game.Instance.Music.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                Game.Instance.loadLevel(_levelChoices[currentChoice].Name, currentChoice);
                Game.Instance._inMenu = false;
            }
        }

        /// <summary>
        /// Returns the index of the first unbought entry, or Count when all are bought; bought,
        /// bought, unbought gives 2. Added to CreditsLevel, it gives the last open level, so only
        /// purchases forming an unbroken run from the first entry open anything.
        /// </summary>
        private int firstUnboughtLevel()
        {
            for (int i = 0; i < _buyLevels.Count; i++)
            {
                BuyableLevel tempLevel = _buyLevels[i];
                if (tempLevel.IsBought == false)
                {
                    return i;
                }
            }
            return _buyLevels.Count;
        }

        private void addBuyableLevel(string levelName, int levelNumber, int levelCost, bool isBought)
        {
            BuyableLevel newLevel = new BuyableLevel();
            newLevel.LevelName = levelName;
            newLevel.LevelNumber = levelNumber;
            newLevel.LevelCost = levelCost;
            newLevel.IsBought = isBought;
            _buyLevels.Add(newLevel);
        }

        /// <summary>
        /// Returns the highest button index the selection may reach. Up to CreditsLevel it is one
        /// past the highest completed level, so highest 3 gives 4. At the last level it is that
        /// level. Once the bought run reaches past the last button it is the last index; otherwise
        /// it is again one past the highest completed level.
        /// </summary>
        private int levelConstrainments()
        {
            int boughtModifier = firstUnboughtLevel();
            if (Game.Instance.highestLevelCompleted <= Game.Instance.CreditsLevel)
            {
                return Game.Instance.highestLevelCompleted + 1;
            }
            else if (Game.Instance.highestLevelCompleted == Game.Instance.CreditsLevel)
            {
                return Game.Instance.highestLevelCompleted + 1;
            }
            else if (Game.Instance.highestLevelCompleted == _levelChoices.Count - 1)
            {
                return Game.Instance.highestLevelCompleted;
            }
            else if (Game.Instance.CreditsLevel + boughtModifier + 1 > _levelChoices.Count)
            {
                return _levelChoices.Count - 1;
            }
            else
            {
                return Game.Instance.highestLevelCompleted + 1;
            }
        }

        /// <summary>
        /// Creates a move manager for this object and an input map that feeds it. The current
        /// player's pad and the keyboard are bound to the same move slots, so ProcessTick reads
        /// both alike: stick 0 is the left thumbstick, button 0 is A or Enter, buttons 2 to 5 are
        /// left, right, up and down, and button 6 is Y or Escape.
        /// </summary>
        private void SetupInputMap()
        {
            //Initialize movements
            MoveManager moveManager = new MoveManager();
            ProcessList.Instance.SetMoveManager(this, moveManager);
            // Setup input map
            InputMap map;
            map = new InputMap();
            map.MoveManager = moveManager;
            int currentPlayer = Convert.ToInt32(Game.Instance.CurrentPlayer);
            map.Name = "Player Input Map " + currentPlayer;
            {
                // The pad device is looked up by "gamepad" followed by the current player's
                // number.
                int deviceIdPad1 = InputManager.Instance.FindDevice("gamepad" + currentPlayer);
                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.LeftThumbX, MoveMapTypes.StickAnalogHorizontal, 0);
                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.LeftThumbY, MoveMapTypes.StickAnalogVertical, 0);

                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.A, MoveMapTypes.Button, 0);
                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.Start, MoveMapTypes.Button, 1);

                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.DPadLeft, MoveMapTypes.Button, 2);
                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.DPadRight, MoveMapTypes.Button, 3);
                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.DPadUp, MoveMapTypes.Button, 4);
                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.DPadDown, MoveMapTypes.Button, 5);
                map.BindMove(deviceIdPad1, (int)XGamePadDevice.GamePadObjects.Y, MoveMapTypes.Button, 6);
            }
            {
                
                int deviceId = InputManager.Instance.FindDevice("keyboard");
                map.BindMove(deviceId, (int)Keys.Enter, MoveMapTypes.Button, 0);
                map.BindMove(deviceId, (int)Keys.Left, MoveMapTypes.Button, 2);
                map.BindMove(deviceId, (int)Keys.Right, MoveMapTypes.Button, 3);
                map.BindMove(deviceId, (int)Keys.Up, MoveMapTypes.Button, 4);
                map.BindMove(deviceId, (int)Keys.Down, MoveMapTypes.Button, 5);
                map.BindMove(deviceId, (int)Keys.Escape, MoveMapTypes.Button, 6);
            }
            // The map an earlier setup pushed is popped first. The clone pushed is the one the
            // field keeps, which is what gets popped later.
            InputManager.Instance.PopInputMap(InputMap);
            InputMap = map.CloneInputMap();
            InputManager.Instance.PushInputMap(InputMap);
            canSelect = true;
        }

        #region ITickObject Members
        /// <summary>
        /// Acts on at most one input per tick, in the order of the else-if chain. A stick counts
        /// only when it passes 0.5 after being under it last tick. A button counts only when
        /// neither its pad button nor its key was down last tick, so holding either repeats
        /// nothing.
        /// </summary>
        public virtual void ProcessTick(Move move, float elapsed)
        {
            if (move != null && canSelect == true)
            {
                // For example, the stick going from 0.2 to 0.8 moves right once; if the stored pad
                // state then reads 0.8, staying there does nothing.
                if (move.Sticks[0].X > 0.5 && previousState.ThumbSticks.Left.X < 0.5)
                {
                    MoveRight();
                }
                else if (move.Sticks[0].X < -0.5 && previousState.ThumbSticks.Left.X > -0.5)
                {
                    MoveLeft();
                }
                else if (move.Sticks[0].Y > 0.5 && previousState.ThumbSticks.Left.Y < 0.5)
                {
                    MoveUp();
                }
                else if (move.Sticks[0].Y < -0.5 && previousState.ThumbSticks.Left.Y > -0.5)
                {
                    MoveDown();
                }
                else if (move.Buttons[0].Pushed && previousState.Buttons.A != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Enter))
                {
                    Select();
                }
                else if (move.Buttons[2].Pushed && previousState.DPad.Left != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Left))
                {
                    MoveLeft();
                }
                else if (move.Buttons[3].Pushed && previousState.DPad.Right != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Right))
                {
                    MoveRight();
                }
                else if (move.Buttons[4].Pushed && previousState.DPad.Up != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Up))
                {
                    MoveUp();
                }
                else if (move.Buttons[5].Pushed && previousState.DPad.Down != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Down))
                {
                    MoveDown();
                }
                else if (move.Buttons[6].Pushed)
                {
                    if(previousState.Buttons.Y != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Escape))
                        goBack();
                }
            }
            else if (move == null && Game.Instance._inMenu)
                SetupInputMap();

            // Stored after handling, so the next tick compares against this tick's input.
            previousState = Game.Instance.ThisPadState;
            previousKeyboard = Game.Instance.CurrentKeyboardState;

            // Undoes the hiding OnSelected does while it rewrites the cash text.
            cashText.Visible = true;
        }

        public virtual void InterpolateTick(float k)
        {
        }

        #endregion

        /// <summary>
        /// Steps to the next level index, so the third button of a row leads to the first button of
        /// the next row, stopping at levelConstrainments(). When the focused button's bottom passes
        /// the screen height, all buttons and banners shift up by lastButtonSize.Y + lastTextSize.Y
        /// + 25, for example 100 + 30 + 25 = 155.
        /// </summary>
        private void MoveRight()
        {
            if(_currentSelection < levelConstrainments())
            {
                _currentSelection++;
            }
            for (int i = 0; i < _levelChoices.Count; i++)
                _levelChoices[i].OnLoseFocus(null);
            _levelChoices[_currentSelection].OnGainFocus(null);

            if (_levelChoices[_currentSelection].Position.Y + _levelChoices[_currentSelection].Size.Y > Size.Y)
            {
                foreach (Level_Select_Button btn in _levelChoices)
                {
                    btn.Position = new Vector2(btn.Position.X, btn.Position.Y - lastButtonSize.Y - lastTextSize.Y - 25);
                }
                foreach (GUIText txt in _levelBanners)
                {
                    txt.Position = new Vector2(txt.Position.X, txt.Position.Y - lastButtonSize.Y - lastTextSize.Y - 25);
                }
            }
        }

        /// <summary>
        /// Moves one row down by adding 3, the row width, or to the cap when a full row would pass
        /// it; for example, from 1 with a cap of 2 it lands on 2. Scrolls the same way as
        /// MoveRight.
        /// </summary>
        private void MoveDown()
        {
            if (_currentSelection + 3 <= levelConstrainments())
            {
                _currentSelection += 3;
            }
            else
            {
                _currentSelection = levelConstrainments();
            }
            for (int i = 0; i < _levelChoices.Count; i++)
                _levelChoices[i].OnLoseFocus(null);
            _levelChoices[_currentSelection].OnGainFocus(null);

            if (_levelChoices[_currentSelection].Position.Y + _levelChoices[_currentSelection].Size.Y > Size.Y)
            {
                foreach (Level_Select_Button btn in _levelChoices)
                {
                    btn.Position = new Vector2(btn.Position.X, btn.Position.Y - lastButtonSize.Y - lastTextSize.Y - 25);
                }
                foreach (GUIText txt in _levelBanners)
                {
                    txt.Position = new Vector2(txt.Position.X, txt.Position.Y - lastButtonSize.Y - lastTextSize.Y - 25);
                }
            }
        }

        /// <summary>
        /// Steps back one index, stopping at 0, and scrolls the grid down by one row pitch when the
        /// focused button's top goes above the screen.
        /// </summary>
        private void MoveLeft()
        {
            if(_currentSelection > 0)
            {
				for (int i = 0; i < _levelChoices.Count; i++)
					_levelChoices[i].OnLoseFocus(null);
                _currentSelection--;
                _levelChoices[_currentSelection].OnGainFocus(null);
            }

            if (_levelChoices[_currentSelection].Position.Y < 0)
            {
                foreach (Level_Select_Button btn in _levelChoices)
                {
                    btn.Position = new Vector2(btn.Position.X, btn.Position.Y + lastButtonSize.Y + lastTextSize.Y + 25);
                }
                foreach (GUIText txt in _levelBanners)
                {
                    txt.Position = new Vector2(txt.Position.X, txt.Position.Y + lastButtonSize.Y + lastTextSize.Y + 25);
                }
            }
        }

        /// <summary>
        /// Moves one row up, or to 0 when subtracting 3 would not stay above 0; for example, 4 goes
        /// to 1, while 3, 2 or 1 go to 0. Scrolls the same way as MoveLeft.
        /// </summary>
        private void MoveUp()
        {
            if (_currentSelection - 3 > 0)
            {
                for (int i = 0; i < _levelChoices.Count; i++)
                    _levelChoices[i].OnLoseFocus(null);
                _currentSelection -= 3;
                _levelChoices[_currentSelection].OnGainFocus(null);
            }
            else
            {
                for (int i = 0; i < _levelChoices.Count; i++)
                    _levelChoices[i].OnLoseFocus(null);
                _currentSelection = 0;
                _levelChoices[_currentSelection].OnGainFocus(null);
            }

            if (_levelChoices[_currentSelection].Position.Y < 0)
            {
                foreach (Level_Select_Button btn in _levelChoices)
                {
                    btn.Position = new Vector2(btn.Position.X, btn.Position.Y + lastButtonSize.Y + lastTextSize.Y + 25);
                }
                foreach (GUIText txt in _levelBanners)
                {
                    txt.Position = new Vector2(txt.Position.X, txt.Position.Y + lastButtonSize.Y + lastTextSize.Y + 25);
                }
            }
        }

        /// <summary>
        /// Returns to the main menu: input is disabled, purchases are saved so a later level-select
        /// screen reuses them, and the canvas content is replaced with a new GuiMainMenu.
        /// </summary>
        private void goBack()
        {
            canSelect = false;
			GamerClass.Instance.BoughtLevels = _buyLevels;
            GuiMainMenu menu = new GuiMainMenu();
            GUICanvas.Instance.SetContentControl(menu);
        }

        /// <summary>
        /// Disables input and clears this object's move manager, then runs the shared handler
        /// through button 0; OnSelected decides the level from the Selected flags, not from the
        /// button used to call it.
        /// </summary>
        private void Select()
        {
            canSelect = false;
            ProcessList.Instance.ClearMoveManager(ProcessList.Instance.GetMoveManager(this));
            _levelChoices[0].OnSelectedDelegate();
        }

        /// <summary>
        /// Pops this screen's input map and drops it from tick processing, so a removed screen
        /// stops reading input.
        /// </summary>
        public override void OnRemoveFromFolder()
        {
            base.OnRemoveFromFolder();
            InputManager.Instance.PopInputMap(InputMap);
            ProcessList.Instance.RemoveObject(this);
        }
    }
}
