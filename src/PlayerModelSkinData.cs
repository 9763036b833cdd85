using UnityEngine;

/// <summary>
/// New records start Locked with percent 0; GetInfo looks the skin up by Id on every call.
/// </summary>
public class PlayerModelSkinData
{
    public int Id;
    public int percent = 0;

    public SkinInfo GetInfo()
    {
        return ResDataManager.Instance.GetSkinInfo(Id);
    } 
    public enum SkinState
    {
        /// <summary>
        /// 使用中
        /// </summary>
        OnUse,
        /// <summary>
        /// 拥有
        /// </summary>
        Have,
        /// <summary>
        /// 解锁中
        /// </summary>
        Unlocking,
        /// <summary>
        /// 已解锁
        /// </summary>
        Unlocked,
        /// <summary>
        /// 未解锁
        /// </summary>
        Locked
    }
    public SkinState state = SkinState.Locked;

}
