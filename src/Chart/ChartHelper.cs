/*
 * Computes a y-axis scale for a chart. One overload copies a feed item's values into chart points,
 * then calls the other. The other finds the value range and asks GetSpecialRoundValue for a
 * rounded step. It then splits a fixed number of grid lines between the sides above and below
 * zero. Results come back through ref parameters, and the first overload adds its points to the
 * list passed in.
 */
using System;
using QuavoRix.DM;

namespace QuavoRix.Chart
{
    internal class ChartHelper
    {
        /// <summary>
        /// Returns fMax / numberOfLines rounded up to a two-digit value that is a multiple of
        /// roundTo at that scale. Example: 37 with 5 lines and roundTo 5 gives 7.4, scaled to 74
        /// with one digit left, raised to 75, then scaled back to 7.5.
        /// </summary>
        private static float GetSpecialRoundValue(float fMax, int numberOfLines, int roundTo)
        {
            float fResult = fMax / numberOfLines;
            int digitsRight = 0;
            int digitsLeft = 0;

            if (fResult == 0)
            {
                return 0;
            }

            // Small values are multiplied up until at least 100, then divided back one step, so
            // the working value lies between 10 and 100; exactly 100 stays as is.
            if (fResult <= 100)
            {
                while (fResult < 100)
                {
                    fResult *= 10;
                    digitsLeft++;
                }

                if (digitsLeft > 0)
                {
                    fResult /= 10;
                    digitsLeft--;
                }
            }
            else
            {
                // Large values are divided down until at most 100, and the divisions are counted
                // so they can be undone later.
                while (fResult > 100)
                {
                    fResult /= 10;
                    digitsRight++;
                }
            }

            float floor = (float)Math.Floor(fResult);

            // Ceiling with a 0.01 tolerance, so tiny float error from scaling does not push the
            // value to the next integer.
            if (Math.Abs(floor - fResult) > 0.01)
            {
                fResult = floor + 1;
            }
            else
            {
                fResult = floor;
            }

            // Round up to a multiple of roundTo to avoid unnecessary scale lines
            int iMod = (int)fResult % roundTo;
            if (iMod != 0)
            {
                fResult = fResult + (roundTo - iMod);
            }
           
            // Undoes the scaling so the step is back in the original units.
            while (digitsRight > 0)
            {
                fResult *= 10;
                digitsRight--;
            }

            while (digitsLeft > 0)
            {
                fResult /= 10;
                digitsLeft--;
            }

            return fResult;
        }

        public static void GetChartInfoWithRange(FeedItem fi, int numberOfLines, ref ChartInfoItems infoItems, ref float scaleStep, ref int nLinesP, ref int nLinesN)
        {
            // Walks indexes from last to first, so chart points are added in reverse of the feed
            // item's order.
            for (int i = fi.ItemValues.GetCount(); i > 0; i--)
            {
                ItemValue ivTmp = fi.ItemValues.GetItemValueById(i - 1);

                infoItems.AddChartInfoItem(new ChartInfoItem(ivTmp.DateForChart, ivTmp.Value));
            }

            GetChartInfoWithRange(numberOfLines, ref infoItems, ref scaleStep, ref nLinesP, ref nLinesN);
        }
                                            
        public static void GetChartInfoWithRange(int numberOfLines, ref ChartInfoItems infoItems, ref float scaleStep, ref int nLinesP, ref int nLinesN)
        {
            // Max and min both start at 0, so the range always includes zero: values from 20 to 50
            // give a range of 50, not 30.
            float fMaxYValue = 0;
            int nPositiveValue = 0;
            float fMinYValue = 0;
            int nNegativeValue = 0;

            foreach (ChartInfoItem cii in infoItems)
            {
                if (cii.YValue >= 0)
                {
                    nPositiveValue++;
                }
                else
                {
                    nNegativeValue++;
                }

                if (cii.YValue > fMaxYValue)
                {
                    fMaxYValue = cii.YValue;
                }

                if (cii.YValue < fMinYValue)
                {
                    fMinYValue = cii.YValue;
                }
            }

            // Round the scale step up to a multiple of 5
            float fScaleStep = GetSpecialRoundValue(fMaxYValue - fMinYValue, numberOfLines, 5);
            // When every value is on one side of zero, all lines go to that side; an empty list
            // gets them above zero too, with a step of 0.
            if (nNegativeValue == 0)
            {
                nLinesP = numberOfLines;
                nLinesN = 0;
            }
            else if (nNegativeValue > 0 && nPositiveValue == 0)
            {
                nLinesN = numberOfLines;
                nLinesP = 0;
            }
            else if (fMaxYValue > -fMinYValue)
            {
                float fTmp;
                fTmp = fMaxYValue / fScaleStep;
                fTmp = (float)Math.Floor(fTmp);
                nLinesP = (int)fTmp;
                if (nLinesP > numberOfLines)
                {
                    nLinesP = numberOfLines;
                }
                nLinesN = numberOfLines - nLinesP;
            }
            else
            {
                float fTmp;
                fTmp = Math.Abs(fMinYValue) / fScaleStep;
                fTmp = (float)Math.Floor(fTmp);
                nLinesN = (int)fTmp;
                if (nLinesN > numberOfLines)
                {
                    nLinesN = numberOfLines;
                }
                nLinesP = numberOfLines - nLinesN;
            }

            scaleStep = fScaleStep;
        }
    }
}
