/*
 * Keeps the saved items in a list keyed by item id, with lookup, add, update and delete operations
 * built on a linear search.
 */
using System.Collections.Generic;

public class SaveItemDataEntity
{
    public List<SaveItemData> itemDataList = new List<SaveItemData>();

    public bool TryGetValue(int keyid,out SaveItemData itemData)
    {
        // Find returns the first item whose id matches, or null, which becomes the false result.
        itemData = itemDataList.Find(x => x.id == keyid);
        if (itemData != null)
        {
            return true;
        }
        return false;
    }
   

    public void DeleteItem(SaveItemData saveentity)
    {
        // Every entry with the same id is removed, not only the instance passed in.
        itemDataList.RemoveAll(x => (x.id == saveentity.id));
        itemDataList.Remove(saveentity);

    }
    public void AddItem(int keyid, string name, int number)
    {
        SaveItemData savedata = null;
        // If the id already exists, the call leaves the existing entry untouched and its name and
        // count are not overwritten.
        if (TryGetValue(keyid, out savedata))
        {
            return;
        }
        savedata = new SaveItemData();
        savedata.id = keyid;
        savedata.name = name;
        savedata.number = number;
        itemDataList.Add(savedata);
        
    }
    /// <summary>
    /// Returns false without adding anything when the id is not in the list.
    /// </summary>
    public bool UpdateItem(int keyid, int number)
    {
        SaveItemData savedata = null;
        if (TryGetValue(keyid, out savedata))
        {
            savedata.number = number;
            return true;
        }
        else
        {
            return false;
        }
    }

}
