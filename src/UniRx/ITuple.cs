namespace UniRx
{
    /// <summary>
    /// No access modifier, so it is internal to this assembly.
    /// </summary>
    interface ITuple
    {
        // for performance improvement in string operation and debugger
        string ToString();
    }
}
