/// <summary>
/// Looks up one mission task from a fixed table of 37 level sets, numbered 0 to 36, each holding
/// three tasks at indexes 0, 1 and 2. GetTask starts five locals at neutral defaults, then the
/// level block and task-index branch that match overwrite all five with that entry's event kind,
/// display text, goal, weight and total-or-per-run flag. The method keeps no state between calls,
/// so any pair of arguments can be asked for in any order. The result is a new MissionTask built
/// from those values plus the two arguments, so a pair that matches no entry still yields a task,
/// carrying the defaults.
/// </summary>
public class MissionFactory
{
    /// <summary>
    /// Number of level sets in the table: GetTask has blocks for levels 0 through 36, which is 37
    /// values. It is a public static field that is neither const nor readonly, so other code can
    /// reassign it at run time. GetTask never reads it, so a new value here does not add or remove
    /// any entries below.
    /// </summary>
    public static int MaxLevelSets = 37;

    /// <summary>
    /// Builds the task for one slot: _missionSetLevel picks a level block and _taskIndex picks
    /// entry 0, 1 or 2 inside it. Each entry assigns all five locals, so the returned task never
    /// mixes values from two entries. For example, GetTask(3, 1) reaches the CollectMagnet entry
    /// and returns goal 3, weight 17, isTotal true, with text about three magnets, task index 1 and
    /// level 3.
    /// </summary>
    public static MissionTask GetTask(int _missionSetLevel, int _taskIndex)
    {
        // Defaults stay in place when nothing matches: a negative level, a level of 37 or more, or
        // an index other than 0, 1 or 2. In that case the event stays None, the text stays empty,
        // goal and weight stay 0 and isTotal stays false. GetTask(37, 0) reaches the return with
        // exactly these values.
        MissionTask.MissionEvents missionEvents = MissionTask.MissionEvents.None;
        // Text shown for the task. The numbers in each string are typed by hand and are not built
        // from goal, so a change to a goal needs a matching change to its text.
        string taskText = string.Empty;
        // Target amount for the task, held as a float even though most entries are whole counts
        // such as 20 jumps. Score entries count points and the RunNoBooster entry uses 1000 with
        // text that speaks of meters.
        float goal = 0f;
        // Weight of the entry within its level, passed to the constructor unchanged. Per level the
        // three weights add up to 100 at levels 0 and 1 (33+33+34), 50 at levels 2 to 7
        // (16+17+17), 33 or 34 at levels 8 to 19 (11+11+11 or 11+11+12), 25 at levels 20 to 31
        // (8+8+9) and 20 at levels 32 to 36 (6+7+7).
        float weight = 0f;
        // Scope flag. Entries whose text says "in total" set it to true, and entries whose text
        // says "in one run" or "in a run" set it to false. Entries with neither phrase take either
        // value: "Buy 1 Headstart" at level 11 is false, while "Buy 3 Headstarts" at level 17 is
        // true.
        bool isTotal = false;
        // The level blocks are separate if statements, not else-if, so each level test runs on
        // every call. At most one block can match, because each one compares against a different
        // constant. Inside a block the three index tests follow the same pattern, so at most one
        // entry assigns the locals.
        if (_missionSetLevel == 0) {
            if (_taskIndex == 0) {
                // Score appears at levels 0, 2, 4, 8, 12, 14, 23, 27 and 34 with goals of 300,
                // 1000, 5000, 10000, 10000, 7000, 7000, 9000 and 10000. Level 8 is the only one
                // where it counts across runs; the others are per run.
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 300f;
                taskText = "Score 300 Points in one run";
                weight = 33f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                // Jump doubles each time it returns: 20 here, then 40, 80, 160 and 320 at levels
                // 8, 17, 24 and 29, all counted in total.
                missionEvents = MissionTask.MissionEvents.Jump;
                goal = 20f;
                taskText = "Jump 20 times in total";
                weight = 33f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // CollectBooster uses totals of 2, 10, 4, 8 and 16 at levels 0, 10, 20, 26 and 33,
                // plus a per-run goal of 3 at level 6.
                missionEvents = MissionTask.MissionEvents.CollectBooster;
                goal = 2f;
                taskText = "Collect 2 Boosters in total";
                weight = 34f;
                isTotal = true;
            }
        }
        // In the second set all three entries count across runs. Its weights repeat level 0's
        // pattern of 33, 33 and 34.
        if (_missionSetLevel == 1) {
            if (_taskIndex == 0) {
                // Coin totals rise from 500 here to 1000, 3000, 5000, 7000, 9000 and 10000 at
                // levels 6, 11, 18, 22, 29 and 35.
                missionEvents = MissionTask.MissionEvents.Coin;
                goal = 500f;
                taskText = "Collect 500 Coins in total";
                weight = 33f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.Slide;
                goal = 15f;
                taskText = "Slide 15 times in total";
                weight = 33f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // UseRageMode has a total goal of 1 here. It comes back at levels 9, 18, 27 and 32
                // as per-run goals of 2, 3, 4 and 5.
                missionEvents = MissionTask.MissionEvents.UseRageMode;
                goal = 1f;
                taskText = "Use Rage Mode 1 time in total";
                weight = 34f;
                isTotal = true;
            }
        }
        // From this level through level 7, the weights per level are 16, 17 and 17.
        if (_missionSetLevel == 2) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 1000f;
                taskText = "Score 1000 Points in one run";
                weight = 16f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                // SmashPoliceVehicle starts at 5 here and returns as totals of 40, 60, 80, 100 and
                // 120 at levels 6, 16, 22, 28 and 36.
                missionEvents = MissionTask.MissionEvents.SmashPoliceVehicle;
                goal = 5f;
                taskText = "Smash 5 Police Vehicles in total";
                weight = 17f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // BuyScoreBooster appears only in this entry. It is per run (isTotal false), and
                // its text has neither scope phrase.
                missionEvents = MissionTask.MissionEvents.BuyScoreBooster;
                goal = 1f;
                taskText = "Buy 1 Score Booster";
                weight = 17f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 3) {
            if (_taskIndex == 0) {
                // SlideBarierSlide totals are 20 here, then 40, 80, 80 and 100 at levels 15, 23,
                // 27 and 34. Levels 23 and 27 share the same goal and text.
                missionEvents = MissionTask.MissionEvents.SlideBarierSlide;
                goal = 20f;
                taskText = "Slide under 20 Barriers in total";
                weight = 16f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.CollectMagnet;
                goal = 3f;
                taskText = "Pick up 3 Magnets in total";
                weight = 17f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // GroundPound starts as a per-run goal of 3. Levels 8, 16, 21, 31 and 36 then use
                // it as a running total of 10, 20, 30, 40 and 50.
                missionEvents = MissionTask.MissionEvents.GroundPound;
                goal = 3f;
                taskText = "Ground-pound 3 Police Vehicles in one run";
                weight = 17f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 4) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 5000f;
                taskText = "Score 5000 Points in one run";
                weight = 16f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                // CollectCoinWithMagnet starts with a goal of 30 counted in total. Level 9 uses a
                // total of 100, and levels 16, 23, 30 and 34 use per-run goals of 100, 80, 160 and
                // 320.
                missionEvents = MissionTask.MissionEvents.CollectCoinWithMagnet;
                goal = 30f;
                taskText = "Collect 30 Coins with a Magnet";
                weight = 17f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // CollectInstaRage appears only at this level. The related UseInstaRage entries
                // come at levels 14 and 17, with per-run goals of 2 and 3.
                missionEvents = MissionTask.MissionEvents.CollectInstaRage;
                goal = 2f;
                taskText = "Collect 2 Insta-Rage boosters in total";
                weight = 17f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 5) {
            if (_taskIndex == 0) {
                // UpgradeBooster appears only in this entry: a single action with goal 1 and
                // isTotal false.
                missionEvents = MissionTask.MissionEvents.UpgradeBooster;
                goal = 1f;
                taskText = "Upgrade a booster";
                weight = 16f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                // SmashTram starts as a single per-run smash. It then counts in total at levels
                // 12, 22, 29 and 35, with goals of 3, 6, 12 and 24.
                missionEvents = MissionTask.MissionEvents.SmashTram;
                goal = 1f;
                taskText = "Smash 1 Tram in Rage Mode";
                weight = 17f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                // JumpOverBarier totals double from 15 here to 30, 60, 120 and 240 at levels 14,
                // 19, 26 and 33.
                missionEvents = MissionTask.MissionEvents.JumpOverBarier;
                goal = 15f;
                taskText = "Jump over 15 barriers in total";
                weight = 17f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 6) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Coin;
                goal = 1000f;
                taskText = "Collect 1000 Coins in total";
                weight = 16f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.SmashPoliceVehicle;
                goal = 40f;
                taskText = "Smash 40 Police Vehicles in total";
                weight = 17f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // This CollectBooster entry is the only one counted per run. Every other
                // CollectBooster entry has isTotal true.
                missionEvents = MissionTask.MissionEvents.CollectBooster;
                goal = 3f;
                taskText = "Collect 3 Boosters in one run";
                weight = 17f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 7) {
            if (_taskIndex == 0) {
                // CollectBigBuck appears only in this entry, with a per-run goal of 1.
                missionEvents = MissionTask.MissionEvents.CollectBigBuck;
                goal = 1f;
                taskText = "Collect 1 Big Buck in a run";
                weight = 16f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                // SmashLorry goals are 1 here, then 4 and 8 at levels 20 and 28, all with isTotal
                // true.
                missionEvents = MissionTask.MissionEvents.SmashLorry;
                goal = 1f;
                taskText = "Smash 1 Lorry in Rage Mode";
                weight = 17f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // CollectKeyCard is counted per run at every level where it appears. Its goal
                // rises by one each time: 1, 2, 3, 4, 5 and 6 at levels 7, 13, 18, 24, 30 and 36.
                missionEvents = MissionTask.MissionEvents.CollectKeyCard;
                goal = 1f;
                taskText = "Collect 1 Keycard in one run";
                weight = 17f;
                isTotal = false;
            }
        }
        // Levels 8 through 19 give each entry a weight of 11. The last entry gets 12 at levels 10,
        // 13, 16 and 19.
        if (_missionSetLevel == 8) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 10000f;
                taskText = "Score 10,000 points in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.GroundPound;
                goal = 10f;
                taskText = "Ground-pound 10 Police Vehicles in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.Jump;
                goal = 40f;
                taskText = "Jump 40 times in total";
                weight = 11f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 9) {
            if (_taskIndex == 0) {
                // CollectCoinMultiplier appears only here. UseCoinMultiplier appears at levels 15,
                // 21 and 28 with per-run goals of 1, 3 and 5.
                missionEvents = MissionTask.MissionEvents.CollectCoinMultiplier;
                goal = 2f;
                taskText = "Collect 2 Coin Multipliers in one run";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.CollectCoinWithMagnet;
                goal = 100f;
                taskText = "Collect 100 Coins with Magnets in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.UseRageMode;
                goal = 2f;
                taskText = "Use Rage Mode 2 times in one run";
                weight = 11f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 10) {
            if (_taskIndex == 0) {
                // SkipMission has a goal of 1, and its text asks the player to skip the mission
                // itself.
                missionEvents = MissionTask.MissionEvents.SkipMission;
                goal = 1f;
                taskText = "Skip this mission!";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                // ScoreNoCoin per-run goals are 2000 here, 3000 at level 20 and 4000 at level 30.
                missionEvents = MissionTask.MissionEvents.ScoreNoCoin;
                goal = 2000f;
                taskText = "Score 2000 points without collecting coins in one run";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.CollectBooster;
                goal = 10f;
                taskText = "Pick up 10 Boosters in total";
                weight = 12f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 11) {
            if (_taskIndex == 0) {
                // BuyHeadStart goals are 1 here, then 3, 5 and 7 at levels 17, 25 and 31. Only
                // this first one has isTotal false.
                missionEvents = MissionTask.MissionEvents.BuyHeadStart;
                goal = 1f;
                taskText = "Buy 1 Headstart";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.Coin;
                goal = 3000f;
                taskText = "Collect 3000 Coins in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                // RunNoBooster appears only here. Its goal of 1000 pairs with text about meters,
                // not a count of actions.
                missionEvents = MissionTask.MissionEvents.RunNoBooster;
                goal = 1000f;
                taskText = "Run 1000 meters without using boosters";
                weight = 11f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 12) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.SmashTram;
                goal = 3f;
                taskText = "Smash 3 Trams in Rage Mode in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                // UseScoreBooster counts in total only at this level, with a goal of 3. Levels 19,
                // 25 and 32 use per-run goals of 1, 5 and 10.
                missionEvents = MissionTask.MissionEvents.UseScoreBooster;
                goal = 3f;
                taskText = "Use 3 Score Boosters in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 10000f;
                taskText = "Score 10000 Points in one run";
                weight = 11f;
                isTotal = false;
            }
        }
        // SmashSwatVan appears only in this level's first entry.
        if (_missionSetLevel == 13) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.SmashSwatVan;
                goal = 1f;
                taskText = "Smash 1 Swat Van in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.CollectKeyCard;
                goal = 2f;
                taskText = "Collect 2 Keycards in one run";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                // ScoreRageMode totals step up by 500 each time: 500 here, then 1000, 1500 and
                // 2000 at levels 19, 26 and 33.
                missionEvents = MissionTask.MissionEvents.ScoreRageMode;
                goal = 500f;
                taskText = "Score 500 Points from Rage Mode in total";
                weight = 12f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 14) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.UseInstaRage;
                goal = 2f;
                taskText = "Use 2 Insta-Rage boosters in one run";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 7000f;
                taskText = "Score 7000 Points in one run";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.JumpOverBarier;
                goal = 30f;
                taskText = "Jump over 30 barriers in total";
                weight = 11f;
                isTotal = true;
            }
        }
        // OpenMysteryBox totals step up by 2 each time: 4 here, then 6, 8, 10 and 12 at levels 21,
        // 25, 31 and 35.
        if (_missionSetLevel == 15) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.UseCoinMultiplier;
                goal = 1f;
                taskText = "Use 1 Coin Multiplier in one run";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.OpenMysteryBox;
                goal = 4f;
                taskText = "Open 4 Mystery Boxes in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.SlideBarierSlide;
                goal = 40f;
                taskText = "Slide under 40 Barriers in total";
                weight = 11f;
                isTotal = true;
            }
        }
        // At level 16 the magnet entry is per run with a goal of 100. This is the same amount
        // level 9 sets as a total, so the same number has a different scope.
        if (_missionSetLevel == 16) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.GroundPound;
                goal = 20f;
                taskText = "Ground-pound 20 Police Vehicles in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.SmashPoliceVehicle;
                goal = 60f;
                taskText = "Smash 60 Police Vehicles in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.CollectCoinWithMagnet;
                goal = 100f;
                taskText = "Collect 100 Coins with Magnets in one run";
                weight = 12f;
                isTotal = false;
            }
        }
        // Level 17 pairs a total jump count with a headstart purchase count that is also total,
        // and a per-run Insta-Rage goal.
        if (_missionSetLevel == 17) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Jump;
                goal = 80f;
                taskText = "Jump 80 times in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.BuyHeadStart;
                goal = 3f;
                taskText = "Buy 3 Headstarts";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.UseInstaRage;
                goal = 3f;
                taskText = "Use 3 Insta-Rage boosters in one run";
                weight = 11f;
                isTotal = false;
            }
        }
        // At level 18 two of the three entries are per run, so isTotal is false for indexes 1 and
        // 2.
        if (_missionSetLevel == 18) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Coin;
                goal = 5000f;
                taskText = "Collect 5000 Coins in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.UseRageMode;
                goal = 3f;
                taskText = "Use Rage Mode 3 times in one run";
                weight = 11f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.CollectKeyCard;
                goal = 3f;
                taskText = "Collect 3 Keycards in one run";
                weight = 11f;
                isTotal = false;
            }
        }
        // Level 19 is the last level weighted 11, 11 and 12. The next block moves to 8, 8 and 9.
        if (_missionSetLevel == 19) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.JumpOverBarier;
                goal = 60f;
                taskText = "Jump over 60 barriers in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.ScoreRageMode;
                goal = 1000f;
                taskText = "Score 1000 Points from Rage Mode in total";
                weight = 11f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.UseScoreBooster;
                goal = 1f;
                taskText = "Use 1 Score Booster in one run";
                weight = 12f;
                isTotal = false;
            }
        }
        // Levels 20 through 31 weight their entries 8, 8 and 9, which adds up to 25 per level.
        if (_missionSetLevel == 20) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.CollectBooster;
                goal = 4f;
                taskText = "Collect 4 Boosters in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.ScoreNoCoin;
                goal = 3000f;
                taskText = "Score 3000 points without collecting coins in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.SmashLorry;
                goal = 4f;
                taskText = "Smash 4 Lorries in Rage Mode in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 21) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.OpenMysteryBox;
                goal = 6f;
                taskText = "Open 6 Mystery Boxes in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.UseCoinMultiplier;
                goal = 3f;
                taskText = "Use 3 Coin Multiplier in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.GroundPound;
                goal = 30f;
                taskText = "Ground-pound 30 Police Vehicles in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 22) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.SmashTram;
                goal = 6f;
                // This SmashTram text leaves out Rage Mode, unlike the entries at levels 5, 12 and
                // 29, though the event value is the same.
                taskText = "Smash 6 Trams in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.Coin;
                goal = 7000f;
                taskText = "Collect 7000 Coins in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.SmashPoliceVehicle;
                goal = 80f;
                taskText = "Smash 80 Police Vehicles in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 23) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 7000f;
                taskText = "Score 7000 Points in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.CollectCoinWithMagnet;
                goal = 80f;
                taskText = "Collect 80 Coins with Magnets in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.SlideBarierSlide;
                goal = 80f;
                taskText = "Slide under 80 Barriers in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 24) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.CollectKeyCard;
                goal = 4f;
                taskText = "Collect 4 Keycards in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                // UseSaveMe appears only in this entry, as a total of 10.
                missionEvents = MissionTask.MissionEvents.UseSaveMe;
                goal = 10f;
                taskText = "Save Rhinbo 10 times in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.Jump;
                goal = 160f;
                taskText = "Jump 160 times in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 25) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.UseScoreBooster;
                goal = 5f;
                taskText = "Use 5 Score Boosters in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.BuyHeadStart;
                goal = 5f;
                taskText = "Buy 5 Headstarts";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.OpenMysteryBox;
                goal = 8f;
                taskText = "Open 8 Mystery Boxes in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 26) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.ScoreRageMode;
                goal = 1500f;
                taskText = "Score 1500 Points from Rage Mode in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.JumpOverBarier;
                goal = 120f;
                taskText = "Jump over 120 barriers in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.CollectBooster;
                goal = 8f;
                taskText = "Collect 8 Boosters in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 27) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.UseRageMode;
                goal = 4f;
                taskText = "Use Rage Mode 4 times in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.SlideBarierSlide;
                goal = 80f;
                taskText = "Slide under 80 Barriers in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 9000f;
                taskText = "Score 9000 Points in one run";
                weight = 9f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 28) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.SmashPoliceVehicle;
                goal = 100f;
                taskText = "Smash 100 Police Vehicles in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.SmashLorry;
                goal = 8f;
                taskText = "Smash 8 Lorries in Rage Mode in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.UseCoinMultiplier;
                goal = 5f;
                taskText = "Use 5 Coin Multiplier in one run";
                weight = 9f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 29) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Jump;
                goal = 320f;
                taskText = "Jump 320 times in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.Coin;
                goal = 9000f;
                taskText = "Collect 9000 Coins in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.SmashTram;
                goal = 12f;
                taskText = "Smash 12 Trams in Rage Mode in total";
                weight = 9f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 30) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.CollectCoinWithMagnet;
                goal = 160f;
                taskText = "Collect 160 Coins with Magnets in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.ScoreNoCoin;
                goal = 4000f;
                taskText = "Score 4000 points without collecting coins in one run";
                weight = 8f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.CollectKeyCard;
                goal = 5f;
                taskText = "Collect 5 Keycards in one run";
                weight = 9f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 31) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.OpenMysteryBox;
                goal = 10f;
                taskText = "Open 10 Mystery Boxes in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.GroundPound;
                goal = 40f;
                taskText = "Ground-pound 40 Police Vehicles in total";
                weight = 8f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.BuyHeadStart;
                goal = 7f;
                taskText = "Buy 7 Headstarts in total";
                weight = 9f;
                isTotal = true;
            }
        }
        // Levels 32 through 36 weight their entries 6, 7 and 7, which adds up to 20 per level.
        if (_missionSetLevel == 32) {
            if (_taskIndex == 0) {
                // UseHeadStart appears only here. Its total of 5 is kept apart from the
                // BuyHeadStart purchase counts.
                missionEvents = MissionTask.MissionEvents.UseHeadStart;
                goal = 5f;
                taskText = "Use Headstart 5 times in total";
                weight = 6f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.UseRageMode;
                goal = 5f;
                taskText = "Use Rage Mode 5 times in one run";
                weight = 7f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.UseScoreBooster;
                goal = 10f;
                taskText = "Use 10 Score Boosters in one run";
                weight = 7f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 33) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.CollectBooster;
                goal = 16f;
                taskText = "Collect 16 Boosters in total";
                weight = 6f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.ScoreRageMode;
                goal = 2000f;
                taskText = "Score 2000 Points from Rage Mode in total";
                weight = 7f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.JumpOverBarier;
                goal = 240f;
                taskText = "Jump over 240 barriers in total";
                weight = 7f;
                isTotal = true;
            }
        }
        if (_missionSetLevel == 34) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.SlideBarierSlide;
                goal = 100f;
                taskText = "Slide under 100 Barriers in total";
                weight = 6f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.Score;
                goal = 10000f;
                taskText = "Score 10000 Points in one run";
                weight = 7f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.CollectCoinWithMagnet;
                goal = 320f;
                taskText = "Collect 320 Coins with Magnets in one run";
                weight = 7f;
                isTotal = false;
            }
        }
        if (_missionSetLevel == 35) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.Coin;
                goal = 10000f;
                taskText = "Collect 10000 Coins in total";
                weight = 6f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.SmashTram;
                goal = 24f;
                taskText = "Smash 24 Trams in total";
                weight = 7f;
                isTotal = true;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.OpenMysteryBox;
                goal = 12f;
                taskText = "Open 12 Mystery Boxes in total";
                weight = 7f;
                isTotal = true;
            }
        }
        // Level 36 is the last block. Levels are numbered from 0, so this is the 37th set, the
        // count that MaxLevelSets holds.
        if (_missionSetLevel == 36) {
            if (_taskIndex == 0) {
                missionEvents = MissionTask.MissionEvents.SmashPoliceVehicle;
                goal = 120f;
                taskText = "Smash 120 Police Vehicles in total";
                weight = 6f;
                isTotal = true;
            }
            if (_taskIndex == 1) {
                missionEvents = MissionTask.MissionEvents.CollectKeyCard;
                goal = 6f;
                taskText = "Collect 6 Keycards in one run";
                weight = 7f;
                isTotal = false;
            }
            if (_taskIndex == 2) {
                missionEvents = MissionTask.MissionEvents.GroundPound;
                goal = 50f;
                taskText = "Ground-pound 50 Police Vehicles in total";
                weight = 7f;
                isTotal = true;
            }
        }
        // Arguments go to the constructor in this order: event, text, goal, weight, isTotal, task
        // index, level. The last two are the raw inputs, so even an unmatched call returns a task
        // tagged with the level and index it was asked for.
        return new MissionTask(missionEvents, taskText, goal, weight, isTotal, _taskIndex, _missionSetLevel);
    }
}
