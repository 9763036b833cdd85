/*
 * Tracks the player's energy stored in PlayerData. Drawing a line costs 5, one point comes back
 * each minute below EnergyMax, and ads add points or unlock 24 hours of limitless energy. Init
 * must run before the other members, since it fetches PlayerData and credits the time passed since
 * the last save. When Config.BMSConfig.HpSystemSwitch is 0, CheckEnergyEnough always allows play,
 * and neither regeneration nor the limitless countdown runs.
 */
using UnityEngine;

public class EnergyController : IController
{
    private PlayerData playerData;
    private float addTime;

    private double limitTime;

    public ControllerType GetControllerType()
    {
        return ControllerType.Energy;
    }

    public void Init()
    {
        playerData = (GameManager.Instance.GetController(ControllerType.Player) as PlayerController).PlayerData;
        //根据关闭app的时间计算回复的能量
        ResumeEnergyTime();
        ResumeLimitlessEnergy();
    }

    /// <summary>
    /// 当前能量
    /// </summary>
    public string CurEnergy
    {
        get
        {
            if (IsEnergyLimitless)
            {
                return "∞";
            }
            return playerData.curEnergy.ToString();
        }
    }

    /// <summary>
    /// 当前能量是否是无限
    /// </summary>
    public bool IsEnergyLimitless { get; private set; }

    /// <summary>
    /// 每分钟增加1能量
    /// </summary>
    public void OnUpdate()
    {
        if (Config.BMSConfig.HpSystemSwitch == 0)
        {
            return;
        }
        if (playerData.curEnergy<PlayerData.EnergyMax)
        {
            addTime += Time.deltaTime;
            // The minute timer runs only below the cap; at the cap it pauses without resetting.
            if (addTime >= 1 * 60)
            {
                AddEnergy(1);
                addTime = 0;
            }
        }
        //处理无限能量时间
        if (IsEnergyLimitless)
        {
            // limitTime counts down in seconds from 86400, which is 24 hours.
            limitTime -= Time.deltaTime;
            if (limitTime <= 0)
            {
                IsEnergyLimitless = false;
            }
        }
    }

    /// <summary>
    /// 增加能量
    /// </summary>
    /// <param name="e"></param>
    public void AddEnergy(int e)
    {
        // A gain stops at EnergyMax.
        if (playerData.curEnergy < PlayerData.EnergyMax)
        {
            // Example: when 3 below the cap, adding 5 lands exactly on the cap.
            playerData.curEnergy = Mathf.Min(playerData.curEnergy + e, PlayerData.EnergyMax);
            playerData.SaveData();
        }
    }


    /// <summary>
    /// 增加能量 无最大值
    /// </summary>
    /// <param name="e"></param>
    public void AddEnergyNoLimit(int e)
    {
        playerData.curEnergy += e;
        playerData.SaveData();
    }


    /// <summary>
    /// 补满能量
    /// </summary>
    public void MaxEnergy()
    {
        // Energy already above the cap, from AddEnergyNoLimit or ads, is left as it is.
        if (playerData.curEnergy < PlayerData.EnergyMax)
        {
            playerData.curEnergy = PlayerData.EnergyMax;
        }
    }

    /// <summary>
    /// 设置无限能量时间
    /// </summary>
    public void LimitlessEnergy()
    {
        IsEnergyLimitless = true;
        limitTime = 86400;
        playerData.LimitlessEnergy();
    }

    /// <summary>
    /// 消耗能量
    /// </summary>
    public void CostEnergy()
    {
        if (!IsEnergyLimitless)
        {
            // The cost of 5 matches the minimum CheckEnergyEnough requires. The clamp turns 3
            // energy into 0 rather than -2.
            playerData.curEnergy -= 5;
            playerData.curEnergy = Mathf.Clamp(playerData.curEnergy, 0, 999);
            playerData.SaveData();
        }
    }

    /// <summary>
    /// 看广告补充能量
    /// </summary>
    public void WatchAdForEnergy()
    {
        if (Config.BMSConfig==null)
        {
            // Without a BMS config, an ad grants 20.
            playerData.curEnergy += 20;
        }
        else
        {
            playerData.curEnergy += Config.BMSConfig.WatchAdGetHpNums;
        }
        playerData.SaveData();
    }

    /// <summary>
    /// 检验是否足够开始游戏
    /// </summary>
    /// <returns></returns>
    public bool CheckEnergyEnough()
    {
        if (Config.BMSConfig.HpSystemSwitch==0)
        {
            return true;
        }
        if (IsEnergyLimitless)
        {
            return true;
        }
        if (playerData.curEnergy >= 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 进入后台保存时间，以便计算恢复时间
    /// </summary>
    public void SaveEnergyTime()
    {
        if (playerData.curEnergy < PlayerData.EnergyMax)
        {
            playerData.SaveEnergyTime();
        }
    }

    /// <summary>
    /// 观看激励广告增加无限能量
    /// </summary>
    public void OnPlayAdLimitless()
    {
        playerData.WathAdForLimitlessEnergy();
        // Limitless energy starts once PlayerData's ad count reaches 3.
        if (playerData.adCountForLimitess >= 3)
        {
            LimitlessEnergy();
        }
    }

    /// <summary>
    /// 启动游戏后计算恢复的能量及保存的剩余时间
    /// </summary>
    public void ResumeEnergyTime()
    {
        if (Config.BMSConfig.HpSystemSwitch==0)
        {
            return;
        }
        // Example: 7.9 minutes since the save adds 7 energy (truncated and capped at EnergyMax);
        // 20 minutes or more fills to the cap.
        double t = Utils.GetTimeSpan(playerData.lastEnergyTime).TotalMinutes;
 
        if (t>=20)
        {
            MaxEnergy();
        }
        else
        {
            AddEnergy((int)t);
        }
    }

    /// <summary>
    /// 是否时间少于24小时
    /// </summary>
    public void ResumeLimitlessEnergy()
    {
        if (Config.BMSConfig.HpSystemSwitch == 0)
        {
            return;
        }
        if (Utils.GetTimeSpan(playerData.lastLimitlessEnergyTime).TotalHours < 24)
        {
            IsEnergyLimitless = true;
            // Remaining seconds: 10 hours after the last activation gives 86400 − 36000 = 50400.
            limitTime = 86400 - Utils.GetTimeSpan(playerData.lastLimitlessEnergyTime).TotalSeconds;
        }
        else
        {
            IsEnergyLimitless = false;
        }
    }
}
