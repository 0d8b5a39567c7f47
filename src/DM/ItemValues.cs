/*
 * Parses the Value elements under itemValues into a list in document order and exposes it by
 * index, by enumeration and as its first and second entries. Every instance also registers its
 * list in the shared static ListofItemLists, which therefore gathers the value lists of all items
 * parsed in the process. ItemValuesEnum walks the same list that its owner holds.
 */
namespace QuavoRix.DM
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Windows.Forms;
    using QuavoRix.Util;



    public class ItemValues : IEnumerable
    {
        private List<ItemValue> itemValueList_;

        public ItemValues(XmlNode root, XmlNamespaceManager xnsm)
        {
            XmlNodeList nl = root.SelectNodes("quavorix:itemValues/quavorix:Value", xnsm);

            itemValueList_ = new List<ItemValue>(nl.Count);
            foreach (XmlNode n in nl)
            {
                itemValueList_.Add(new ItemValue(n, xnsm));
            }
            // The list reference itself is added, so the static collection and this instance see
            // the same elements. Entries are appended here and never removed in this code.
            ListofItemLists.Add(itemValueList_);
        }

        public IEnumerator GetEnumerator()
        {
            return new ItemValuesEnum(itemValueList_);
        }

        /// <summary>
        /// idx is zero-based; an index outside 0 to GetCount() - 1 throws
        /// ArgumentOutOfRangeException from List.
        /// </summary>
        public ItemValue GetItemValueById(int idx)
        {
            return itemValueList_[idx];
        }

        public int GetCount()
        {
            return itemValueList_.Count;
        }

        /// <summary>
        /// The first Value element in document order counts as current and the second as previous;
        /// each returns null when there are too few elements.
        /// </summary>
        public ItemValue GetCurrent()
        {
            if (itemValueList_.Count > 0)
            {
                return itemValueList_[0];
            }
            else {
                return null;
            }
        }

        public ItemValue GetPrevious()
        {
            if (itemValueList_.Count > 1)
            {
                return itemValueList_[1];
            }
            else {
                return null;
            }
        }


        public static List<List<ItemValue>> ListofItemLists = new List<List<ItemValue>>();



    }

    class ItemValuesEnum : IEnumerator
    {
        private List<ItemValue> itemValueList_;
        /// <summary>
        /// Starting at -1 places the cursor before the first element, so MoveNext must run before
        /// Current is read.
        /// </summary>
        private int position = -1;
        public ItemValuesEnum(List<ItemValue> itemValueList)
        {
            itemValueList_ = itemValueList;
        }

        public bool MoveNext()
        {
            position++;
            return (position < itemValueList_.Count);
        }

        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            get
            {
                try
                {
                    return itemValueList_[position];
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Reading at -1 or past the end turns the list's ArgumentOutOfRangeException
                    // into InvalidOperationException, which is what IEnumerator callers expect.
                    throw new InvalidOperationException();
                }
            }
        }
    }

}
