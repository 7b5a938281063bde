namespace UniRx
{
    /// <summary>
    /// No explicit values: the order fixes 0 to 3, and reordering changes any stored value.
    /// </summary>
    public enum CountChangedStatus
    {
        /// <summary>Incremented count-change-status, Count = PrevCount + 1</summary>
        Increment,
        /// <summary>Decremented count-change-status, Count = PrevCount - 1</summary>
        Decrement,
        /// <summary>Emptied count-change-status, Count = 0</summary>
        Empty,
        /// <summary>Reach max or over max count-change-status, Count = Max</summary>
        Max
    }
}
