/*
 * Keeps a set of named quests whose progress is counted up by game events. All quests live in the
 * questList dictionary of the player data held by PRecordManager, keyed by name, so this class
 * holds no quest state of its own. ChangeQuest adds progress to every active quest of a given type
 * and marks each one complete when it reaches its target. Lock, award and reset move a single
 * quest between statuses, and events report each change to listeners. Creating the single instance
 * through Get subscribes it to ad completions and per-minute ticks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoneyQuest
{
    static MoneyQuest _inst;

    public static MoneyQuest Get()
    {
        if (_inst == null)
        {
            _inst = new MoneyQuest();
        }

        return _inst;
    }
    public delegate void QuestChange(QuestType type, int value);
    public event QuestChange OnQuestChange;
    public delegate void QuestCompleted(QuestType type);
    public event QuestCompleted OnQuestCompleted;

    public delegate void QuestStatusChange(QuestStatus status);
    public event QuestStatusChange OnQuestStatusChange;

    public enum QuestType
    {
        /// <summary>
        /// Numbering starts at 1 and each later member counts up from it, so 0 is not a type.
        /// </summary>
        升阶段 = 1,
        升等级,
        累计在线时长,
        广告次数,
        免费领金币次数,
        摇一摇次数,
        领ufo次数,
        领宝箱次数,
        大转盘次数,
        签到,
        领红包,
    }

    public enum QuestStatus
    {
        未开启 = 1,
        激活中,//开始做任务了
        已完成,//任务目标已完成
        已锁定,//申请奖励的状态
        已领奖,//已经领取奖励，无法再修改数据
    }

    [Serializable]
    public class QuestData
    {
        /// <summary>
        /// 任务名
        /// </summary>
        public string name;

        /// <summary>
        /// 任务类型
        /// </summary>
        public QuestType type;

        /// <summary>
        /// 任务描述
        /// </summary>
        public string desc;

        /// <summary>
        /// 任务状态
        /// </summary>
        public QuestStatus status;

        /// <summary>
        /// 目标数
        /// </summary>
        public int target;

        /// <summary>
        /// 当前任务完成量
        /// </summary>
        public int completion;

        /// <summary>
        /// Set when the quest is created and again by ResetQuest, using MoneyUtil.GetUnixTimeStamp.
        /// </summary>
        public long startTime;

        public QuestData(string _name, QuestType _type, int _target, QuestStatus _status)
        {
            name = _name;
            type = _type;
            desc = "";
            status = _status;
            target = _target;
            completion = 0;
            startTime = MoneyUtil.GetUnixTimeStamp();
        }
    }

    public MoneyQuest()
    {
        // These subscriptions are made once, when Get first builds the instance; until then, ad
        // and per-minute events reach no quest.
        MoneyEvent.Get().OnADCompleted += OnEventADCompletedHandle;
        MoneyEvent.Get().OnPerMinuteCallBack += OnEventPerMinute;
    }

    /// <summary>
    /// 添加任务
    /// </summary>
    /// <param name="name"></param>
    /// <param name="type"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public QuestData AddQuest(string name,QuestType type,int target,QuestStatus status = QuestStatus.未开启)
    {
        // A duplicate name leaves the existing quest as it is and returns null. New quests default
        // to 未开启, which ChangeQuest ignores until the status becomes 激活中, for example through
        // ResetQuest.
        if (GetQuestList().ContainsKey(name))
        {
            Debug.LogWarning("重复添加任务！" + name);
            return null;
        } 
        else
        {
            var data = new QuestData(name, type, target,status);
            GetQuestList().Add(name,data);
            return data;
        }
    }

    /// <summary>
    /// 根据任务名获取任务
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public QuestData GetQuest(string name)
    {
        if (GetQuestList().TryGetValue(name, out var data))
        {
            return data;
        }
        return null;
    }

    /// <summary>
    /// 任务类型获取任务
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<QuestData> GetQuestByType(QuestType type)
    {
        var result = new List<QuestData>();
        // Reads the same dictionary that GetQuestList returns; a type with no quests gives an
        // empty list.
        foreach (var item in GameGlobal.Get().PRecordManager.GetPlayerData().questList.Values)
        {
            if (type == item.type)
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// 锁定某个任务
    /// </summary>
    /// <param name="name"></param>
    public void LockQuest(string name)
    {
        var data = GetQuest(name);
        if (data != null)
        {
            // The current status is not checked, so any quest can be locked, even one already
            // awarded.
            data.status = QuestStatus.已锁定;
            OnQuestStatusChange?.Invoke(data.status);
        }
    }
    /// <summary>
    /// 修改某个任务状态为已领奖
    /// </summary>
    /// <param name="name"></param>
    public void AwardQuest(string name)
    {
        var data = GetQuest(name);
        if (data != null)
        {
            data.status = QuestStatus.已领奖;
            OnQuestStatusChange?.Invoke(data.status);
        } 
    }

    /// <summary>
    /// 删除某个任务
    /// </summary>
    /// <param name="name"></param>
    public void DeleteQuest(string name)
    {
        // Removing an unknown name does nothing.
        GetQuestList().Remove(name);
    }

    /// <summary>
    /// 根据任务类型增加任务完成度
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void ChangeQuest(QuestType type,int value)
    {
        var list = GetQuestList();

        // Event handlers run inside this loop over the dictionary, so adding or deleting quests
        // from them would make the enumeration throw.
        foreach (var item in list)
        {
            if (item.Value.type == type && item.Value.status == QuestStatus.激活中)
            {
                item.Value.completion += value;
                // Listeners receive the increment, not the new total.
                OnQuestChange?.Invoke(type,value);
                // For example, target 3 with completion 2 and value 1 reaches 3 and completes. The
                // status change then stops later calls from counting this quest.
                if (item.Value.completion >= item.Value.target)
                {
                    item.Value.status = QuestStatus.已完成;
                    OnQuestStatusChange?.Invoke(QuestStatus.已完成);
                    OnQuestCompleted?.Invoke(type);
                }
            }
        }
    }

    private Dictionary<string, QuestData> GetQuestList()
    {
        return GameGlobal.Get().PRecordManager.GetPlayerData().questList;
    }


    public void ResetQuest(string name)
    {
        var quest = GetQuest(name);
        if (quest != null)
        {
            quest.completion = 0;
            quest.status = QuestStatus.激活中;
            // Listeners are notified before startTime is renewed, so they still see the old start
            // time.
            OnQuestStatusChange?.Invoke(quest.status);
            quest.startTime = MoneyUtil.GetUnixTimeStamp();
        }
    }

    private void OnEventADCompletedHandle(MoneyADUtil.SceneId sceneId)
    {
        ChangeQuest(MoneyQuest.QuestType.广告次数, 1);
    }

    private void OnEventPerMinute()
    {
        ChangeQuest(MoneyQuest.QuestType.累计在线时长,1);
    }

}
