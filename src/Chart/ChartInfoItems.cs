/*
 * Keeps the chart's data points in one list that callers add to, count, index and enumerate.
 * ChartGraphics reads Y values and X labels through Count and GetChartInfoItem, so items must be
 * added before a ChartGraphics is built from the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuavoRix.Chart
{
    public class ChartInfoItems: IEnumerable
    {
        /// <summary>
        /// The list is static, so each constructor call replaces it for every instance and for
        /// ChartInfolist; all instances see the most recently built list.
        /// </summary>
        private static List<ChartInfoItem> chartInfoItemList_; 
        
        public static List<ChartInfoItem> ChartInfolist
        {
            get
            {
                return chartInfoItemList_;
            }
        }


        public ChartInfoItems()
        {
            chartInfoItemList_ = new List<ChartInfoItem>();
        }
        
        
        public void AddChartInfoItem(ChartInfoItem item)
        {
            chartInfoItemList_.Add(item);
        }

        public int Count
        {
            get
            {
                return chartInfoItemList_.Count;
            }
        }

        public ChartInfoItem GetChartInfoItem(int idx)
        {
            return chartInfoItemList_[idx];
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // The enumerator keeps the list it is handed, so it goes on walking that list even
            // after a later constructor replaces the shared one.
            return new ChartInfoItemsEnum(chartInfoItemList_);
        }

        #endregion
    }


    class ChartInfoItemsEnum : IEnumerator
    {
        List<ChartInfoItem> chartInfoItemList_;
        int position = -1;

        public ChartInfoItemsEnum(List<ChartInfoItem> chartInfoItemList)
        {
            chartInfoItemList_ = chartInfoItemList;
        }

        public bool MoveNext()
        {
            position++;
            return (position < chartInfoItemList_.Count);
        }

        public void Reset()
        {
            position = -1;
        }

        public Object Current
        {
            get
            {
                try
                {
                   // Reading Current before the first MoveNext (position -1) or past the end
                   // raises the list's range error, which is turned into InvalidOperationException
                   // as IEnumerator expects.
                   return chartInfoItemList_[position];
                }
                catch (ArgumentOutOfRangeException)
                {
                    throw new System.InvalidOperationException();
                }
            }
        }
        
    }
    
    
}
