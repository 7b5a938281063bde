/*
 * Holds saved system state: counters, flags, a list of items and a per-id tally of racket entries.
 * AddRacketId keeps at most one RacketSaveData per id and counts how many times that id has been
 * added.
 */
using System.Collections.Generic;

public class SaveSystemDataEntity
{
    public List<RacketSaveData> racketSaveDataList = new List<RacketSaveData>();
    public SaveItemDataEntity itemdata = new SaveItemDataEntity();
    public bool updated;
    public int systemFlags;
    public byte pushFlags;
    public int hiscore;
    public ulong unixtime_uptime;
    public int gameplayCount;
    /// <summary>
    /// Starts as true for a freshly created save.
    /// </summary>
    public bool firstGame = true;

    public enum SpecialRacket
    {
        normal = -1,
        cupper = 0,
        silver = 1,
        gold = 2,
    }
    /// <summary>
    /// Because this is a struct, the list returns copies, so an entry must be written back to the
    /// list after it is changed.
    /// </summary>
    public struct RacketSaveData
    {
        //かくしたRacketの種類
        public int id;
        public int num;
    }
    public bool isExistRacketId(int id)
    {
        return racketSaveDataList.Exists(c => (c.id == id));

    }
    public void AddRacketId(int id)
    {
        // A new id starts with num 1; adding id 2 again finds it and raises num to 2.
        if (isExistRacketId(id) == false)
        {
            RacketSaveData saveracket = new RacketSaveData();
            saveracket.id = id;
            saveracket.num = 1;
            racketSaveDataList.Add(saveracket);

        }
        else
        {
            int index = racketSaveDataList.FindIndex(c => (c.id == id));
            RacketSaveData saveracket = racketSaveDataList[index];
            saveracket.num = saveracket.num + 1;
            // Writing the modified copy back to its index is what actually updates the stored
            // count.
            racketSaveDataList[index] = saveracket;
        }
    }
}
