/*
 * Tracks whether an item is unlocked and whether it has ever been used, keeping the lock flag in
 * KGameState and the use flag in PlayerPrefs, both under itemName. Load must run first to fill the
 * private fields; the setters then write changes back.
 */
using UnityEngine;

public class KItem : MonoBehaviour
{
    public string itemName;
    public string displayName;
    public string description;

    public bool alwaysUnLock;
    public KItem requiredItem;

    public int gemCount;  //每种附加物需要多少宝石转换而来

    private bool _unLock;

    private bool _unUsed = true;   //使用状态
    private bool _unUsedAlways = true;  //永久状态

    public enum State   //状态
    {
        UnUseAlways = -1,
        Lock = 8,  //8
        UnLock = 16, //16
        UnUse = 0,
        Use = 1
    }
    public virtual bool unLocked   //锁定状态的get和set
    {
        set
        {
            if (_unLock != value)
            {
                _unLock = value;
                KGameState.SetInt(itemName, value ? (int)State.UnLock : (int)State.Lock);
            }
        }

        // Unlock is inherited: the item reads as unlocked when its requiredItem does, even if its
        // own flag is false, and this follows the whole chain.
        get { return _unLock || (requiredItem && requiredItem.unLocked); }
    }

    public virtual bool unUsed    //使用状态的get和set
    {
        get { return _unUsed; }
        set
        {
            if (unLocked)
            {
                _unUsed = value;
                // Once any use clears it, the always-unused flag stays false.
                _unUsedAlways = _unUsedAlways && _unUsed;
                PlayerPrefs.SetInt(itemName, _unUsed ? (_unUsedAlways ? -1 : (int)State.UnUse) : (int)State.Use);
            }
        }
    }

    public bool unUsedAlways
    {
        get { return _unUsedAlways; }
    }

    public virtual bool UseItem() { return unLocked; }  //当锁定时，调用Use将是无效的

    public virtual void Load()   //读取锁定和使用状态或者数据，当此物为永久，则置永久状态
    {
        _unLock = alwaysUnLock || (KGameState.GetInt(itemName) == (int)State.UnLock);

        // A missing key gives -1, so a fresh item loads as unused and never used; a stored 0 loads
        // as unused but used before.
        int usedType = PlayerPrefs.GetInt(itemName, -1);

        _unUsed = usedType != (int)State.Use;

        _unUsedAlways = usedType == (int)State.UnUseAlways;
    }

    public virtual void Save()
    {
    }

    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }
}
