/*
 * Keeps the feed's posts in the base model's _data and calls Save right after every change, so
 * each change is persisted. Posts are added stamped with the current time, like counts are set or
 * raised at random, and posts are removed one at a time, in batches or all at once. Every removal
 * path except DeleteItemByIndex also deletes the post's picture from the app's persistent folder.
 * GetItems hands out the live list, so callers holding it see later removals.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public class StagramStateModel : StateModel<StagramStateData>
    {
        public StagramStateModel()
            : base()
        {
        }

        public int ItemsCount()
        {
            return _data.items.Count;
        }

        public List<StagramItemData> GetItems()
        {
            return _data.items;
        }

        /// <summary>
        /// Removes only the entry and leaves its picture file on disk. An out-of-range index is
        /// ignored and nothing is saved.
        /// </summary>
        public void DeleteItemByIndex(int index)
        {
            if (index < 0 || index >= ItemsCount())
            {
                return;
            }
            _data.items.RemoveAt(index);
            Save();
        }

        public void AddItem(StagramItemData item)
        {
            _data.items.Add(item);
            Save();
        }

        public void AddItem(string ImageUrl, int peopleLikeCount, bool iscommonmessge)
        {
            AddItem(new StagramItemData(ImageUrl, peopleLikeCount, CCTool.RecordCurTime(), iscommonmessge));
        }

        /// <summary>
        /// New posts start with zero likes.
        /// </summary>
        public void AddItem(string ImageUrl,  bool iscommonmessage)
        {
            AddItem(ImageUrl, 0, iscommonmessage);
        }

        public void ClearAllItems()
        {
            foreach (StagramItemData data in _data.items)
            {
                DeletedRecordImage(data.imageUrl);
            }
            _data.items.Clear();
            Save();

        }

        public void ChangeItemPeopleLikeNumByIndex(int index, int num)
        {
            if (index < 0 || index >= ItemsCount())
            {
                return;
            }

            _data.items[index].peopleLikeNum = num;

            Save();
        }

        public void DeletedRecordItemInfo(int index)
        {
            if (index < 0 || index >= ItemsCount())
            {
                return;
            }

            DeletedRecordImage(_data.items[index].imageUrl);

            _data.items.RemoveAt(index);

            Save();
        }

        //随机点赞数 在本地随机点赞数大于等于4，小于8，不存服务器
        public void randomPeopleLikeNum()
        {
            foreach (StagramItemData data in _data.items)
            {
                // Integer Range excludes its upper bound, so each post gains 4 to 7 likes per
                // call, and the increase is saved.
                data.peopleLikeNum += UnityEngine.Random.Range(4, 8);
            }

            Save();
        }

        public void DeletedItemInfoByList(List<int> deletedList)
        {
            // Sorting, then walking from the end, removes higher indices first, so the lower ones
            // still point at their original posts. For example, [3,1] sorts to [1,3], removes
            // index 3, then index 1.
            deletedList.Sort();

            for (int i = deletedList.Count -1; i >= 0; i--)
            {
                DeletedRecordImage(_data.items[deletedList[i]].imageUrl);
                _data.items.RemoveAt(deletedList[i]);
            }

            Save();
        }

        /// <summary>
        /// The name is taken as relative to persistentDataPath. A file that is already missing is
        /// skipped without error.
        /// </summary>
        private void DeletedRecordImage(string imageName)
        {
            string path = Application.persistentDataPath + "/" + imageName;
            if (File.Exists(path))
            {
                File.Delete(path);
            }

        }
    }
}
