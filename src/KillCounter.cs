/*
 * Pays the player in-game money for each human ped they damaged that then dies, and keeps a
 * running on-screen tally. Every tick the Tick handler scans nearby peds and gathers state bonuses
 * into the Peds table while a ped lives. When the ped dies, it pays a base amount chosen by model
 * plus those bonuses through AddScore, shows a subtitle, and queues a floating "+amount" message
 * that DrawMessages animates. DrawHudInfo reads the session counters. On player death or PageDown,
 * SaveHighscore stores a beaten highscore and ResetCounters zeroes the session. The constructor
 * runs LoadHighscore once, before the handlers are attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using GTA;
using System.IO;
using System.Drawing;
using GTA.Native;

namespace KillCounter
{

    /// <summary>
    /// All state lives in instance fields shared by the Tick and KeyUp handlers, so each handler
    /// sees what the other last left behind.
    /// </summary>
    public class KillCounter : Script
    {
        /// <summary>
        /// Screen anchor for floating reward messages, recomputed from the screen size on each
        /// DrawMessages call that has messages to draw.
        /// </summary>
        private int start_x;
        private int start_y;
        /// <summary>
        /// A dead ped whose model hash code equals this value pays a base 50 and counts under
        /// Police; MODEL_HASH_FED pays 100, and every other model counts as a civilian paying 20.
        /// </summary>
        public const int     MODEL_HASH_COP = 1581098148;
        public const int     MODEL_HASH_FED = -1920001264;
        public const int     MODEL_HASH_MED = -1286380898;
        /// <summary>
        /// Each state label is both a key in a ped's bonus table and the text listed after "Bonus:"
        /// in the kill subtitle, so two constants with equal text share one bonus entry.
        /// </summary>
        public const string  STATE_ON_FIRE = "on fire";
        public const string  STATE_IN_VEHICLE = "in vehicle";
        public const string  STATE_IS_PRONE = "crawling";
        public const string  STATE_GETTING_UP = "getting up";
        public const string  STATE_SHOOTING = "shooting";
        public const string  STATE_RELOADING = "reloading";
        public const string  STATE_DUCKING = "ducking";
        public const string  STATE_STEALTHKILL = "stealth";
        public const string  STATE_FLEEING = "fleeing";
        public const string  STATE_RUNNING = "fleeing";
        public const string  STATE_COVERKILL = "in cover";
        /// <summary>
        /// Refreshed from Game.Player.Character at the start of every tick.
        /// </summary>
        private Ped LocalPlayer;

        /// <summary>
        /// Keys of peds that have already been paid. A corpse that stays in range is skipped on
        /// every later tick, in a later session too: nothing clears this list.
        /// </summary>
        private List<int> KilledPeds = new List<int>();
        /// <summary>
        /// Maps a ped's hash code to its bonus Hashtable (state label to amount) while the ped
        /// lives; the entry is removed when the kill is paid, and ResetCounters empties the whole
        /// table.
        /// </summary>
        private Hashtable Peds = new Hashtable();
        /// <summary>
        /// Floating reward messages, each a Hashtable with "text", "offset" (frames already risen)
        /// and "variance" (leftward shift in pixels); entries leave the list only through
        /// ResetCounters.
        /// </summary>
        private List<Hashtable> RewardMessageStack = new List<Hashtable>();
        /// <summary>
        /// Source of the 0 to 29 pixel leftward jitter given to each new reward message, so
        /// successive messages are not drawn exactly on top of each other.
        /// </summary>
        private Random RewardVariance = new Random();

        /// <summary>
        /// Each kill raises NumKilled and exactly one of the three per-type counters, so NumKilled
        /// equals their sum until ResetCounters zeroes all four together.
        /// </summary>
        private int NumKilled = 0;
        private int NumPedsKilled = 0;
        private int NumCopsKilled = 0;
        private int NumFedsKilled = 0;
        /// <summary>
        /// Sum of the amounts paid through AddScore this session; this value is shown as Score and
        /// compared with the highscore.
        /// </summary>
        private int NumMoneyEarned = 0;
        /// <summary>
        /// Best session score, read from the highscore file at start-up and raised by
        /// SaveHighscore; ResetCounters leaves it alone.
        /// </summary>
        private int NumHighscore = 0;

        private float Radius = 10000;
        /// <summary>
        /// Toggled by NumLock. While false, neither the HUD nor the floating messages are drawn and
        /// message offsets stop advancing, but kills are still tracked and paid.
        /// </summary>
        private bool displayHudInfo = true;



        /// <summary>
        /// LoadHighscore runs before the handlers are attached, so the first HUD frame already
        /// shows the stored highscore; if it throws, construction fails with no handler attached.
        /// </summary>
        public KillCounter()
        {
            this.LoadHighscore();
		    this.Tick += onTick;
		    this.KeyUp += onKeyUp;
        }

        /// <summary>
        /// Bonuses for a ped are gathered before its IsDead check on the same tick, so a state seen
        /// on the frame the ped is first found dead still counts toward that kill.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            LocalPlayer = Game.Player.Character;
            Ped[] ListOfPedsNearby = World.GetNearbyPeds(LocalPlayer, Radius);

			// This runs on every tick the player stays dead. The first pass saves and zeroes the
			// score, so later passes see a score of 0, which does not beat a highscore of 0 or
			// more.
			if (LocalPlayer.IsDead)
			{
				this.SaveHighscore();
				this.ResetCounters();
			}

            for(int i = 0; i < ListOfPedsNearby.Length; i++)
            {
                Ped TargetPed = ListOfPedsNearby[i];
                int PedModelHash;

                // The ped's hash code is its key in both KilledPeds and Peds.
                int iTargetPedHash = TargetPed.GetHashCode();

                // Only humans the player has damaged at some point and who have not yet been paid
                // qualify. Who dealt the killing blow is not checked, so a ped the player wounded
                // and someone else finished is still paid.
                if (((TargetPed.IsHuman) && (!KilledPeds.Contains(iTargetPedHash)) && TargetPed.HasBeenDamagedBy(LocalPlayer)))
                {
                    // Returns the ped's existing table, or creates and registers an empty one, so
                    // bonuses gathered on earlier ticks carry over to the kill.
                    Hashtable bonuses = this.GetPedBonuses(iTargetPedHash);

                    /* When still alive */
                    if (TargetPed.IsOnFire && !bonuses.ContainsKey(STATE_ON_FIRE))
                    {
                        // The ContainsKey guards pay each state at most once per ped, however many
                        // ticks it lasts, while states seen on different ticks add up. Example: a
                        // ped seen shooting (20) on one tick and ducking (5) later carries 25 in
                        // bonuses.
                        bonuses.Add(STATE_ON_FIRE, 20);
                    }

                    if (TargetPed.IsInVehicle() && !bonuses.ContainsKey(STATE_IN_VEHICLE))
                    {
                        bonuses.Add(STATE_IN_VEHICLE, 10);
                    }

                    if (TargetPed.IsProne && !bonuses.ContainsKey(STATE_IS_PRONE))
                    {
                        bonuses.Add(STATE_IS_PRONE, 5);
                    }
                    
                    if (TargetPed.IsGettingUp && !bonuses.ContainsKey(STATE_GETTING_UP))
                    {
                        bonuses.Add(STATE_GETTING_UP, 5);
                    }
                    
                    if (TargetPed.IsShooting && !bonuses.ContainsKey(STATE_SHOOTING))
                    {
                        bonuses.Add(STATE_SHOOTING, 20);
                    }

                    if (TargetPed.IsReloading && !bonuses.ContainsKey(STATE_RELOADING))
                    {
                        bonuses.Add(STATE_RELOADING, 10);
                    }

                    if (TargetPed.IsDucking && !bonuses.ContainsKey(STATE_DUCKING))
                    {
                        bonuses.Add(STATE_DUCKING, 5);
                    }

                    if (PedInfo.IsFleeing(TargetPed) && !bonuses.ContainsKey(STATE_FLEEING))
                    {
                        bonuses.Add(STATE_FLEEING, 15);
                    }

                    // STATE_RUNNING holds the same text as STATE_FLEEING, so running and fleeing
                    // share one 15 entry. Running adds it only when neither was recorded before.
                    if (TargetPed.IsRunning && (!bonuses.ContainsKey(STATE_FLEEING)) && (!bonuses.ContainsKey(STATE_RUNNING)))
                    {
                        bonuses.Add(STATE_FLEEING, 15);
                    }

                    // Checked on every qualifying tick, not only after death; once recorded, the
                    // 25 stays in the table until the kill is paid.
                    if (PedInfo.WasKilledByStealth(TargetPed) && !bonuses.ContainsKey(STATE_STEALTHKILL))
                    {
                        bonuses.Add(STATE_STEALTHKILL, 25);
                    }

                    if (PedInfo.IsInCover(TargetPed) && !bonuses.ContainsKey(STATE_COVERKILL))
                    {
                        bonuses.Add(STATE_COVERKILL, 20);
                    }
                    
                    Peds[iTargetPedHash] = bonuses;




                    /* When ped has been killed */
                    if (TargetPed.IsDead)
                    {
						NumKilled++;

						PedModelHash = TargetPed.Model.GetHashCode();
						string pedTypeName = this.GetPedTypeName(PedModelHash);

                        int iScoreValue = 0;
                        int iTypeKills = 0;

                        // Worked example: a cop killed while shooting and in cover gets base 50
                        // plus bonuses 20 + 20, so TotalScoreValue is 90. For the first cop this
                        // session, the subtitle reads "Cop Kill No. 1 (+$90) Bonus: " followed by
                        // the two labels.
                        if(PedModelHash == MODEL_HASH_COP) {
                            NumCopsKilled++;
						    iTypeKills = NumCopsKilled;
                            iScoreValue = 50;
                        } else if(PedModelHash == MODEL_HASH_FED) {
                            NumFedsKilled++;
						    iTypeKills = NumFedsKilled;
                            iScoreValue = 100;
                        } else {
                            NumPedsKilled++;
						    iTypeKills = NumPedsKilled;
                            iScoreValue = 20;
                        }
                        
                        // Joins the bonus labels with ", ", counting entries against bonuses.Count
                        // so no separator trails the last one. Hashtable enumeration order is not
                        // insertion order, so the labels may appear in any order.
                        string sBonuses = "";
                        int BonusScoreValue = 0;
                        var idx = 0;
                        foreach (DictionaryEntry pair in bonuses)
                        {
                            BonusScoreValue += (int)pair.Value;
                            sBonuses += (string)pair.Key;
                            idx++;
                            if (idx < bonuses.Count)
                            {
                                sBonuses += ", ";
                            }
                        }
                        


                        int TotalScoreValue = iScoreValue + BonusScoreValue;

                        // AddScore ignores non-positive amounts, but every base set above is at
                        // least 20, so each kill pays.
                        this.AddScore(TotalScoreValue);


                        var sKillReward = pedTypeName + " Kill No. " + iTypeKills;
						// Every branch above sets a positive base, so the amount is always
						// appended. The bonus list appears only when at least one state was
						// recorded, since every bonus amount is positive.
						if (iScoreValue > 0) sKillReward += " (+$" + TotalScoreValue + ")";
						if (BonusScoreValue > 0) sKillReward += " Bonus: " + sBonuses;

						UI.ShowSubtitle(sKillReward, 3000);

                        // The floating message starts at offset 0 with a random 0 to 29 pixel left
                        // shift; Random.Next excludes its upper bound.
                        Hashtable Message = new Hashtable();
                        Message.Add("text","+" + TotalScoreValue);
                        Message.Add("offset",0);
                        Message.Add("variance", RewardVariance.Next(0, 30));

                        RewardMessageStack.Add(Message);
                        // Once the ped is in KilledPeds the outer check rejects it, so
                        // GetPedBonuses is never called for it again and the removed Peds entry
                        // stays gone.
                        KilledPeds.Add(iTargetPedHash);
                        Peds.Remove(iTargetPedHash);
                    }
                }
            }
            
            if(displayHudInfo)
            {
                this.DrawMessages();
                this.DrawHudInfo();
            }
        }

        /// <summary>
        /// Acts on released keys: PageDown ends the session the same way player death does, and
        /// NumLock flips the overlay.
        /// </summary>
        private void onKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.PageDown)
            {
                this.SaveHighscore();
                this.ResetCounters();
            }

            if (e.KeyCode == Keys.NumLock)
            {
                displayHudInfo = !displayHudInfo;
            }
        }

        /// <summary>
        /// Called once per tick while the HUD is shown. Each call draws every message whose offset
        /// is 100 or less and then raises that offset by one, so a message climbs one pixel per
        /// drawn frame and is visible for 101 frames.
        /// </summary>
        private void DrawMessages()
        {
            if (RewardMessageStack.Count > 0)
            {
                // Worked example: with UI.WIDTH 1280 and UI.HEIGHT 720, start_x is 630 and start_y
                // is 288, so a message with variance 12 and offset 40 is drawn at (618, 248).
                start_x = (int)Math.Round(((double)GTA.UI.WIDTH / 2)) - 10;
                start_y = (int)Math.Round(((double)GTA.UI.HEIGHT / 2.5));

                foreach (Hashtable message in this.RewardMessageStack)
                {
                    int offset = (int)message["offset"];
                    // Messages past 100 stay in the list and are skipped here; their offset is
                    // written back unchanged.
                    if (offset <= 100)
                    {
                        int variance = (int)message["variance"];
                        string text = (string)message["text"];

                        // The black copy sits one pixel right and down and is slightly larger. It
                        // is drawn first so the yellow text lands on top of it as a shadow.
                        var shadow = new UIText(text, new Point(start_x - variance + 1, start_y - offset + 1), 0.72f, System.Drawing.Color.Black, GTA.Font.ChaletComprimeCologne, true);
                        var color = new UIText(text, new Point(start_x - variance, start_y - offset), 0.7f, System.Drawing.Color.Yellow, GTA.Font.ChaletComprimeCologne, true);
                        shadow.Draw();
                        color.Draw();

                        offset++;
                    }

                    // The offset is boxed inside the Hashtable, so the raised value has to be
                    // stored back; changing only the local would leave the message frozen.
                    message["offset"] = offset;
                }
            }
        }

        /// <summary>
        /// A missing key gets a fresh empty table stored under it, so callers always receive a
        /// table that is already registered in Peds.
        /// </summary>
        public Hashtable GetPedBonuses(int PedHash)
        {
            Hashtable bonuses;

            if (!Peds.ContainsKey(PedHash))
            {
                bonuses = new Hashtable();
                Peds.Add(PedHash, bonuses);
            }
            else
            {
                bonuses = (Hashtable)Peds[PedHash];
            }
            return bonuses;
        }

        /// <summary>
        /// Uses the same comparisons onTick uses to pick the counter and base amount, so the
        /// subtitle label always agrees with the counter that was raised.
        /// </summary>
        private string GetPedTypeName(int ModelHash)
        {
            string sPedTypeName;

            if(ModelHash == MODEL_HASH_COP) {
                sPedTypeName = "Cop";
            } else if(ModelHash == MODEL_HASH_FED) {
                sPedTypeName = "Fed";
            } else {
                sPedTypeName = "Civilian";
            }

            return sPedTypeName;
        }

        /// <summary>
        /// Zero or negative amounts are ignored; a positive one is added to both the player's
        /// in-game money and the session score.
        /// </summary>
        private void AddScore(int ScoreValue)
        {
            if(ScoreValue > 0) {
                Game.Player.Money += ScoreValue;

                NumMoneyEarned += ScoreValue;
            }
        }

        /// <summary>
        /// Zeroes the session tallies and drops pending messages and unpaid bonus tables but keeps
        /// NumHighscore; both callers run SaveHighscore first, since the session score is lost
        /// here.
        /// </summary>
        private void ResetCounters()
        {
            NumMoneyEarned = 0;
            NumPedsKilled = 0;
            NumCopsKilled = 0;
            NumFedsKilled = 0;
            NumKilled = 0;

            RewardMessageStack.Clear();
            Peds.Clear();
        }

        /// <summary>
        /// Draws six rows in a column on the left: rows 1 to 3 hold the per-type counts, row 5 the
        /// body count, and rows 7 and 8 score and highscore, leaving rows 4 and 6 blank.
        /// </summary>
        private void DrawHudInfo()
        {
            int ResY = UI.HEIGHT;
            int ResX = UI.WIDTH;
	        // Worked example at 1280 by 720: offsetX is 32, offsetY is 180 and rowStepY truncates
	        // 21.6 to 21, so Civilians sits at y 201, Bodycount at 285 and Highscore at 348.
	        int offsetX = (int)Math.Round(ResX * 0.025);
            int offsetY = (int)Math.Round(ResY * 0.25);
            int rowStepY = (int)(ResY * 0.03);
            float fScale = 0.5f;
            Color cFontColor = Color.Ivory;

            string s_policekills = "Police: " + NumCopsKilled;
            string s_fedkills = "Federals: " + NumFedsKilled;
            string s_pedkills = "Civilians: " + NumPedsKilled;
            string s_kills = "Bodycount: " + NumKilled;
            string s_money = "Score: " + NumMoneyEarned;
            string s_highscore = "Highscore: " + NumHighscore;

            var text_PedKills = new UIText(s_pedkills, new Point(offsetX, offsetY + (1) * rowStepY), fScale, cFontColor, GTA.Font.ChaletComprimeCologne, false);
            // Each shadow sits one pixel left of and one pixel below its text, and is drawn just
            // before it below.
            var shadow_PedKills = new UIText(s_pedkills, new Point(offsetX - 1, offsetY + (1) * rowStepY + 1), fScale, System.Drawing.Color.Black, GTA.Font.ChaletComprimeCologne, false);
        
            var text_PoliceKills = new UIText(s_policekills, new Point(offsetX, offsetY + (2) * rowStepY), fScale, cFontColor, GTA.Font.ChaletComprimeCologne, false);
            var shadow_PoliceKills = new UIText(s_policekills, new Point(offsetX - 1, offsetY + (2) * rowStepY + 1), fScale, System.Drawing.Color.Black, GTA.Font.ChaletComprimeCologne, false);

            var text_FedKills = new UIText(s_fedkills, new Point(offsetX, offsetY + (3) * rowStepY), fScale, cFontColor, GTA.Font.ChaletComprimeCologne, false);
            var shadow_FedKills = new UIText(s_fedkills, new Point(offsetX - 1, offsetY + (3) * rowStepY + 1), fScale, System.Drawing.Color.Black, GTA.Font.ChaletComprimeCologne, false);


            var text_kills = new UIText(s_kills, new Point(offsetX, offsetY + (5) * rowStepY), fScale, cFontColor, GTA.Font.ChaletComprimeCologne, false);
            var shadow_kills = new UIText(s_kills, new Point(offsetX - 1, offsetY + (5) * rowStepY + 1), fScale, System.Drawing.Color.Black, GTA.Font.ChaletComprimeCologne, false);

            var text_money = new UIText(s_money, new Point(offsetX, offsetY + (7) * rowStepY), fScale, System.Drawing.Color.ForestGreen, GTA.Font.ChaletComprimeCologne, false);
            var shadow_money = new UIText(s_money, new Point(offsetX - 1, offsetY + (7) * rowStepY + 1), fScale, System.Drawing.Color.Black, GTA.Font.ChaletComprimeCologne, false);

            var text_highscore = new UIText(s_highscore, new Point(offsetX, offsetY + (8) * rowStepY), fScale, System.Drawing.Color.LightBlue, GTA.Font.ChaletComprimeCologne, false);
            var shadow_highscore = new UIText(s_highscore, new Point(offsetX - 1, offsetY + (8) * rowStepY + 1), fScale, System.Drawing.Color.Black, GTA.Font.ChaletComprimeCologne, false);

            shadow_PedKills.Draw();
            text_PedKills.Draw();
            shadow_PoliceKills.Draw();
            text_PoliceKills.Draw();
            shadow_FedKills.Draw();
            text_FedKills.Draw();
            shadow_kills.Draw();
            text_kills.Draw();
            shadow_money.Draw();
            text_money.Draw();
            shadow_highscore.Draw();
            text_highscore.Draw();
        }

        public void Log(Object message)
		{
			// Appends one line of local time in the current culture's format, " : " and the
			// message's string form; File.AppendAllText creates the file if it is absent.
			File.AppendAllText("scripts\\KillCounter.log", DateTime.Now+" : "+message+Environment.NewLine);
		}



        /// <summary>
        /// NumHighscore stays at 0 when the file is missing; int.Parse throws on text that is not a
        /// whole number, and that exception reaches the constructor.
        /// </summary>
        public void LoadHighscore()
        {
            // Built with the platform's separator: Mono maps the backslash when it reads, but not here.
            if(File.Exists(Path.Combine("scripts", "KillCounterHighscore.log")))
            {
                string contents = File.ReadAllText("scripts\\KillCounterHighscore.log");
                NumHighscore = int.Parse(contents);
            }
        }
        /// <summary>
        /// Writes only when the session score is strictly higher, so a tie neither notifies nor
        /// rewrites the file. The file holds only the integer text that LoadHighscore parses.
        /// </summary>
        public void SaveHighscore()
        {
            if(NumMoneyEarned > NumHighscore)
            {
                NumHighscore = NumMoneyEarned;

                UI.Notify("New highscore reached!",true);
                File.WriteAllText("scripts\\KillCounterHighscore.log", NumMoneyEarned.ToString());
            }
        }


    }

}
