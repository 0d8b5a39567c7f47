/*
 * Holds one data point of an item: actual, target and change values kept as raw strings with their
 * display formats, plus a date and an indicator code. Format letters are mapped to ValueFormat
 * once, in the constructor. The S-prefixed properties format the raw strings on every read. Value
 * parses the actual value as an en-US number, and ValueIndicator maps the indicator code to a
 * colour category.
 */
namespace QuavoRix.DM
{
    using System;
    using System.Xml;
    using System.Globalization;
    using System.Windows.Forms;
    using QuavoRix.Util;

    public class ItemValue
    {
        /// <summary>
        /// Kept as text, so number parsing errors surface only when a formatting or Value property
        /// is read, not when the constructor runs.
        /// </summary>
        private string valueActual;
        private ValueFormat valueFormat;

        private string valueTarget;
        private ValueFormat valueTargetFormat;

        private string valueChange;
        private ValueFormat valueChangeFormat;

        private DateTime valueDate;

        private string valueIndicator;

        
        public ItemValue(XmlNode root, XmlNamespaceManager xnsm)
        {
            valueActual = XmlUtils.GetNodeStringValue(root, "valueActual", xnsm);
            
            string vf = XmlUtils.GetNodeStringValue(root, "valueFormat", xnsm);
            valueFormat = String2ValueFormat(vf);

            valueTarget = XmlUtils.GetNodeStringValue(root, "valueTarget", xnsm);
            string vtf = XmlUtils.GetNodeStringValue(root, "valueTargetFormat", xnsm);
            valueTargetFormat = String2ValueFormat(vtf);

            valueChange = XmlUtils.GetNodeStringValue(root, "valueChange", xnsm);
            string vcf = XmlUtils.GetNodeStringValue(root, "valueChangeFormat", xnsm);
            valueChangeFormat = String2ValueFormat(vcf);

            // As with the publish dates, Convert.ToDateTime throws for text that is not a date,
            // which stops construction of the value.
            valueDate = Convert.ToDateTime(XmlUtils.GetNodeStringValue(root, "valueDate", xnsm));

            valueIndicator = XmlUtils.GetNodeStringValue(root, "valueIndicator", xnsm);
        }
        public enum ValueFormat
        {
            Amount,
            Percent,
            Number
        }

        public ValueFormat ValueActualFormat
        {
            get
            {
                return valueFormat;
            }
        }

        public ValueFormat ValueChangeFormat
        {
            get
            {
                return valueChangeFormat;
            }
        }

        public string SValueActual
        {
            get
            {
                return GetStringValueWithFormat(valueActual, ValueActualFormat);
            }
        }

        public string SValueTarget
        {
            get
            {
                return GetStringValueWithFormat(valueTarget, valueTargetFormat);
            }
        }

        public string SValueChange
        {
            get
            {
                return GetStringValueWithFormat(valueChange, ValueChangeFormat);
            }
        }

        public DateTime ValueDate
        {
            get
            {
                return valueDate;
            }
        }

        public string DateForChart
        {
            get
            {
                // Month and day only, each two digits; for example, day 7 of month 3 gives
                // "03/07".
                return String.Format("{0:MM}/{0:dd}", valueDate);
            }
        }

        public float Value
        {
            get
            {
                // Using en-US fixes "." as the decimal separator whatever the machine culture, so
                // "12.5" parses to 12.5 everywhere. Non-numeric text throws FormatException.
                CultureInfo ci = new CultureInfo("en-US");
                double d = Double.Parse(valueActual, ci.NumberFormat);
                return (float)d;
            }
        }
        public enum ValueIndicatorType
        {
            Unknown,
            GreenFront,
            YellowFont,
            RedFront
        }

        public ValueIndicatorType ValueIndicator
        {
            get
            {
                ValueIndicatorType returnValue = ValueIndicatorType.Unknown;

                // "1", "0" and "-1" map to green, yellow and red. Any other value, including empty
                // or null, leaves Unknown.
                switch (valueIndicator)
                {
                    case "1":
                        returnValue = ValueIndicatorType.GreenFront;
                        break;
                    case "0":
                        returnValue = ValueIndicatorType.YellowFont;
                        break;
                    case "-1":
                        returnValue = ValueIndicatorType.RedFront;
                        break;
                }
                return returnValue;
            }
        }



        /// <summary>
        /// Only the exact lowercase letters "p" and "n" are recognised; anything else, empty or
        /// null included, falls back to Amount.
        /// </summary>
        private ValueFormat String2ValueFormat(string text)
        {
            if (text == "p")
            {
                return ValueFormat.Percent;
            }
            else if (text == "n")
            {
                return ValueFormat.Number;
            }
            else
            {
                return ValueFormat.Amount;
            }
        }

        private string GetStringValueWithFormat(string val, ValueFormat format)
        {
            string valueString;
            if (format == ValueFormat.Percent)
            {
                CultureInfo ci = new CultureInfo("en-US");
                // Percent values are parsed as en-US, narrowed to float and written with "%"
                // appended, so "12.5" gives "12.5%". The output number is written with the current
                // culture, because String.Format receives no provider.
                double d = Double.Parse(val, ci.NumberFormat);
                valueString = String.Format("{0}%", (float)d);
            }
            else if (format == ValueFormat.Number)
            {
                // Number and Amount values go to NumericUtils as the raw string, with no parsing
                // here.
                valueString = NumericUtils.StringNumberFormat(val);
            }
            else
            {
                valueString = NumericUtils.StringCurrencyFormat(val);
            }
            return valueString;
        }

    }
}
