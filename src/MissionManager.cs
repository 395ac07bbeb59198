/*
 * Keeps each mission type's progress on the current Player. GetMission creates a missing mission
 * and sets level 1. It recomputes maxLevel, marks a Death run failed after a wrong answer, and
 * makes sure a valid question exists. SubmitAnswer grades the current question, pays coins and
 * ends Death runs. NextAndGetQuestion raises the level, rolls a new question and records the
 * previous answer song in the history. Questions are drawn at random from gameDefManager.songDefs,
 * and changes are written through playerManager.SavePlayer.
 */
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Linq;
using Mmo;
using UnityEngine;
using Object = System.Object;

/// <summary>
/// _optionsNumber (4) is the number of songs each question aims for, and _maxRepeatNumber (16) caps
/// how many random draws are spent filling them. _dataLoaded and _missions are not read by any
/// method here.
/// </summary>
public class MissionManager
{
    /// <summary>
    /// 选项数量
    /// </summary>
    private int _optionsNumber = 4;
    /// <summary>
    /// 重复随机最大次数
    /// </summary>
    private int _maxRepeatNumber = 16;

    /// <summary>
    /// 数据是否已加载
    /// </summary>
    private bool _dataLoaded;

    /// <summary>
    /// 关卡类型字典
    /// </summary>
    private IDictionary<MissionType, Mission> _missions;
    /// <summary>
    /// 游戏定义表
    /// </summary>
    [Inject]
    public GameDefManager gameDefManager { get; set; }
    /// <summary>
    /// 游戏配置
    /// </summary>
    [Inject]
    public GameOptions gameOptions { get; set; }

    /// <summary>
    /// 玩家数据
    /// </summary>
    [Inject] public PlayerManager playerManager { get; set; }
    /// <summary>
    /// 游戏调度器缓存 
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]   
    public IEventDispatcher dispatcher { get; set; }

    
    /// <summary>
    /// 当前关卡类型
    /// </summary>
    public MissionType currentMissionType
    {
        // The type lives on the Player object, not in this manager. PlayerManager's load and save
        // conversions do not copy it, so after a reload it starts at the enum's default value.
        get
        {
            // The first read of playerManager.player loads the player from storage and saves it
            // again.
            Player player = playerManager.player;
            return player.currentMissionType;
        }
        set
        {
            Player player = playerManager.player;
            player.currentMissionType = value;
        }
    }

    /// <summary>
    /// 获取当前关卡
    /// </summary>
    public Mission GetMission()
    {
        return this.GetMission(this.currentMissionType);
    }


    /// <summary>
    /// 根据关卡类型，获取玩家关卡状态
    /// </summary>
    /// <param name="missionType"></param>
    /// <returns></returns>
    public Mission GetMission(MissionType missionType)
    {
        // Counts only the changes that must be saved here: creating the mission and failing a
        // Death run. A level clamp or a newly generated question does not raise it, so those are
        // not saved by this call.
        int updatedCount = 0;
        Player player = playerManager.player;
        Mission mission = player.GetMission(missionType);
        if (mission == null)
        {
            mission = new Mission();
            mission.type = missionType;
            mission.level = 1;
            // AddMission stores by type, so this becomes the only mission for missionType.
            player.AddMission(mission);
            updatedCount++;
        }

        // A stored level of 0 or below is raised to 1. That keeps progressValue and
        // questionYesCount from going negative.
        if (mission.level < 1)
        {
            mission.level = 1;
        }

        // 修复最大等级
        if(mission.type == MissionType.Death)
        {
            // maxLevel is never written to storage, so it is set again on every call. Death takes
            // the option value, 20 by default.
            mission.maxLevel = gameOptions.dpMaxLevel;
        }
        else
        {
            // Other types are effectively open-ended. For example, level 10 gives progressValue
            // 10/999, about 0.01.
            mission.maxLevel = 999;
        }
        
        // 1.死亡模式，题目回答错误
        if (mission.type == MissionType.Death && mission != null)
        {
            // A Death question left in state No was answered wrong, so the run is marked Fail. If
            // the state was already Fail, it is set again and saved again.
            if (mission.question?.state == QuestionState.No)
            {
                mission.state = MissionState.Fail;
                updatedCount++;
            }
        }
        
        // Replaces a missing or invalid question and stores it on the mission. The returned value
        // is not needed here.
        this.GetCurrentQuestion(mission);


        if (updatedCount > 0)
        {
            playerManager.SavePlayer();
        }
        return mission;
    }
    
    /// <summary>
    /// 获取当前问题
    /// </summary>
    /// <param name="mission"></param>
    /// <returns></returns>
    private Question GetCurrentQuestion(Mission mission)
    {
        // Null input only logs a warning and returns null. mission.question is left untouched.
        if (mission == null)
        {
            Debug.LogWarningFormat("Mission null {0}", mission);
            return null;
        }

        Question question = mission.question;
        // A question is invalid if it has no answer, does not have exactly four options, or has an
        // option with no song. In those cases a new one is built that avoids the recent answer
        // ids. With fewer than four songs defined, a built question never passes this check, so
        // every call builds another one.
        if (!mission.IsValidQuestion)
        {
            question = this.CreateNewQuestion(mission.historyAnswerIds);
        }

        mission.question = question;
        return question;
    }

    /// <summary>
    /// 进入下一题并获取问题
    /// </summary>
    /// <returns></returns>
    public Question NextAndGetQuestion()
    {
        // Goes through GetMission, so a missing mission is created and a missing question is
        // filled in first.
        Mission mission = this.GetMission();
        Question oldQuestion = mission.question; // 历史问题
        // The exclusion list does not contain the old answer yet, because it is appended two lines
        // later.
        Question newQuestion = this.CreateNewQuestion(mission.historyAnswerIds); // 生成新的问题
        // The level rises without checking whether the old question was answered or answered
        // correctly.
        mission.level++; // 关卡级别加1
        mission.question = newQuestion;
        // With no previous question, 0 is recorded. AddHistoryAnswerId drops the oldest ids so
        // that at most 10 remain.
        mission.AddHistoryAnswerId(oldQuestion?.answerSongId ?? 0);
        playerManager.SavePlayer();
        return newQuestion;
    }

    /// <summary>
    ///选择答案
    /// </summary>
    public Mission SubmitAnswer(int selectIndex)
    {
        Mission mission = this.GetMission();
        Question question = mission.question;

        // GetRightAnswerIndex returns -1 when the answer is not among the options, so no
        // selectIndex can match then.
        bool isCorrect = selectIndex == question.GetRightAnswerIndex();

        // Only an unanswered (Idle) question is graded and paid. Submitting again on a Yes or No
        // question changes neither its state nor the coins, but isCorrect still drives the code
        // below.
        if (question.state == QuestionState.Idle)
        {
            if (isCorrect)
            {
                question.state = QuestionState.Yes;
                // trainingSuccessCoin has no initializer and defaults to 0. AddCoin ignores
                // amounts of 0 or less, so nothing is paid unless the option is set above 0.
                playerManager.AddCoin(gameOptions.trainingSuccessCoin, EventSource.AnswerSuccess);
            }
            else
            {
                question.state = QuestionState.No;  
            }

            // options is indexed directly. A selectIndex outside the array throws
            // IndexOutOfRangeException before anything is saved.
            question.SetOptionState(selectIndex, question.state);
        }

        if (isCorrect)
        {
            // bestLevel keeps the highest level answered correctly. A wrong answer never lowers
            // it.
            mission.bestLevel = Math.Max(mission.bestLevel, mission.level);
        }

        // A Death run is settled only once, while it is still Idle. After Success or Fail, further
        // submits skip this block.
        if (mission.type == MissionType.Death && mission.state == MissionState.Idle)
        {
            var isRewardCoin = true;
            // With maxLevel 20, a correct answer at level 20 wins the run. PlayerManager listens
            // for MissionDeathSuccess and counts the win in the player's stats.
            if (isCorrect && mission.level >= mission.maxLevel)
            {
                mission.state = MissionState.Success;
                dispatcher.Dispatch(NotificationType.MissionDeathSuccess);
            }
            else if (!isCorrect)
            {
                // A wrong answer ends the run. The reward below is still paid for the answers
                // already right.
                mission.state = MissionState.Fail;
                
            }
            else
            {
                // A correct answer before the last level pays nothing here, and the run continues.
                isRewardCoin = false;
            }

            if (isRewardCoin)
            {
                // questionYesCount is the level if the question is Yes, otherwise the level minus
                // 1. For example, wrong at level 6 gives 5, which pays 5 coins with the default
                // dpRewards. Winning at 20 gives 20, which pays 10.
                playerManager.AddCoin(this.GetRewardCoin(mission.questionYesCount), EventSource.MissionSuccessReward);
            }
        }

        playerManager.SavePlayer();
        return mission;
    }

    /// <summary>
    /// 根据回答正确数量获取奖励的硬币数量
    /// </summary>
    /// <returns></returns>
    public int GetRewardCoin(int yesCount)
    {
        // With no reward table configured, nothing is paid.
        if (gameOptions.dpRewards == null) return 0;
        int[] dpRewards = gameOptions.dpRewards;

        int totalCoin = 0;
        // The array is read as (threshold, coins) pairs, and an odd last element is ignored. Each
        // pair whose threshold is met overwrites totalCoin, so with rising thresholds the highest
        // tier reached wins. Example with {2,3,5,5,15,6,20,10}: yesCount 1 gives 0, yesCount 16
        // gives 6.
        for(int i = 0; i < dpRewards.Length / 2; i++)
        {
            int minValue = dpRewards[i*2];
            int value = dpRewards[i*2 + 1];
            if (yesCount >= minValue)
            {
                totalCoin = value;
            }
        }

        return totalCoin;
    }
    
    
    
         /// <summary>
         /// 开始新的一轮
         /// </summary>
         /// <param name="missionType"></param>
         /// <returns></returns>
         public bool StartNewMission(MissionType missionType)
         {
             // The current type is switched before any checks, so it stays changed even when the
             // method returns false.
             this.currentMissionType = missionType;
             
             // Training starts at no cost and is not reset. It continues from its stored level and
             // question.
             if(missionType == MissionType.Training) return true;
             
             if (missionType == MissionType.Death)
             {
                 // A Death run that is still Idle just resumes for free. Only a finished run
                 // (Success or Fail) costs an attempt and is reset.
                 Mission mission = this.GetMission(missionType);
                 if (mission.over)
                 {
                     // CostDp as written rejects only amounts of 0 or less. This call therefore
                     // succeeds whatever the dp balance, and dp can drop below zero.
                     if (!playerManager.CostDp(1))
                     {
                         return false;
                     }
                    
                     // These resets happen after CostDp has already saved, so they reach storage
                     // only at the next SavePlayer. Clearing the question makes the next
                     // GetMission build a new one.
                     mission.state = MissionState.Idle;
                     mission.level = 1;
                     mission.question = null;
                 }

                 return true;
             }

             // Any type other than Training or Death is refused.
             return false;
         }

         /// <summary>
         /// 增加死亡模式尝试次数
         /// </summary>
         /// <param name="delta"></param>
         public void AddDp(int delta)
         {
             playerManager.AddDp(delta);
         }

         /// <summary>
         /// 增加双出剩余数量
         /// </summary>
         /// <param name="delta"></param>
         public void AddDpSupply(int delta)
         {
             playerManager.AddDpSupply(delta);
         }
         /// <summary>
         /// 增加死亡模式尝试次数
         /// </summary>
         public void AddRemainingTimes()
         {
             // Moves one unit from dpSupply into dp. It does nothing when dpSupply is 0.
             playerManager.AddDpRemaining();
         }
         
         /// <summary>
         /// 回答错误，再来一次
         /// </summary>
        public void AnswerAgain()
        {
            var mission = this.GetMission();
            Question question = mission.question;
            // Only a question answered wrong can be retried. It costs trainingAgainCoin (1 by
            // default), and the question returns to Idle only if the coins were actually spent.
            // The chosen option's state and the mission's state are left as they are.
            if (question.state == QuestionState.No)
            {
                if (playerManager.CostCoin(gameOptions.trainingAgainCoin, EventSource.AnswerAgain))
                {
                    question.state = QuestionState.Idle;
                }
            }
        }
        /// <summary>
        /// 创建新的回答问题
        /// </summary>
        /// <param name="excludes"></param>
        /// <returns></returns>

         private Question CreateNewQuestion(ICollection<int> excludes)
         {
             // The answer is drawn first so that the option draw can include it.
             SongDef answerSong = this.RandomAnswerSong(excludes);
             
             var opionSongs = this.RandomOptionSongs(answerSong);
             // Assigning optionSongs also builds the options array that IsValidQuestion checks.
             return new Question()
             {
                 state = QuestionState.Idle,
                 answerSong = answerSong,
                 optionSongs = opionSongs
             };
         }
         /// <summary>
         /// 随机获取答案歌曲
         /// </summary>
         private SongDef RandomAnswerSong(ICollection<int> excludes)
         {
             IList<SongDef> sourceSongDef = gameDefManager.songDefs;
             SongDef result = null;
             // Makes up to five random picks and stops at the first song not in the history. If
             // all five hit excluded ids, the last pick is returned anyway.
             for (int i = 0; i < 5; i++)
             {
                 // An empty song list gives index 0 here, and indexing then throws
                 // ArgumentOutOfRangeException.
                 var idx = UnityEngine.Random.Range(0, sourceSongDef.Count);
                 result = sourceSongDef[idx];
                 if (excludes == null || !excludes.Contains(result.id))
                 {
                     break;
                 }
             }

            return result;
         }

         private SongDef[] RandomOptionSongs(SongDef answerSong)
         {
             IList<SongDef> sourceSongDef = gameDefManager.songDefs;

             var totalNumber = this._optionsNumber;
            
             // With fewer than four songs, every song is returned unshuffled. The answer is among
             // them because it came from the same list.
             if (sourceSongDef.Count < totalNumber)
             {
                 return sourceSongDef.ToArray();
             }
             
             //option 随机
             IList<int> optionIds = new List<int>();
             // The answer is placed in the list first, so it is always one of the options.
             optionIds.Add(answerSong.id);
             List<SongDef> optionSongs = new List<SongDef>();
             optionSongs.Add(answerSong);
             var totalCount = sourceSongDef.Count;

             // Duplicate draws are skipped. After 16 draws the loop stops even if fewer than four
             // options were found, and such a question then fails IsValidQuestion.
             for (int i = 0; i < _maxRepeatNumber; i++)
             {
                 var idx = UnityEngine.Random.Range(0, totalCount);
                 var item = sourceSongDef[idx];
                 if (!optionIds.Contains(item.id))
                 {
                     optionIds.Add(item.id);
                     optionSongs.Add(item);
                 }

                 if (optionSongs.Count == totalNumber)
                 {
                     break;
                 }
             }

             // The list is reordered before copying. GetRightAnswerIndex later finds the answer
             // within the options array, so no index needs to be stored.
             optionSongs.Shuffle();
             return optionSongs.ToArray();
         }
   
}
