/*
 * Holds column positions for a table header. The base constructor is called with
 * ignoreNotFoundField set, so it fills every public int field below with its column's position, or
 * with -1 when no column matches; it can set these readonly fields because reflection does the
 * writing. The constructor body then records the columns whose header contains "<Cus>" and
 * reconciles the two decimal-places fields, so both end up with the same value.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CaldaRel.Utilities
{
    public class PqColumnIndex : HeaderIndex
    {
        public readonly int LSB;
        public readonly int DataType;
        public readonly int patternDisplayData;
        public readonly int complementNumber;
        public readonly int offset;
        public readonly int bitPosition;
        public readonly int bytePosition;
        public readonly int noOfDecimalPlaceDigits;
        public readonly int noOfDecimalPlacesDigits;
        public readonly int dtcGroup;
        public readonly int displayOrder;
        public readonly int ecuId;
        public readonly int exceptionHandlingCategory;
        public readonly int exceptionHandlingId;
        public readonly int minimumValue;
        public readonly int maximumValue;
        public readonly int pid;
        public readonly int pidId;
        public readonly int displayItemName;
        public readonly int unit;
        public readonly int nameOfSystem;
        public readonly int phase;
        public readonly int sourceAddRecid;
        public readonly int addressSendid;
        public readonly int dtcFfd;
        public readonly int ecuDataMonitor;
        public readonly int activeTest;
        public readonly int historyDtc;
        public readonly int pendingCode;
        public readonly int swName;
        public readonly int ecuName;
        public readonly int phaseType;
        public readonly int busType;
        public readonly int systemType;
        public readonly int IT2FunctionName;
        public readonly int parentsDidId;
        public readonly int drivingPanelPattern;
        public readonly int precautions;
        public readonly int dataMonitor;
        public readonly int userSpecification;
        public readonly int infoInformation;
        public readonly int prohibitedConditions;
        public readonly int did;
        public readonly int logicalCondition;
        public readonly int driveMethod;
        public readonly int standardValueInformation;
        public readonly int displayFlag;
        public readonly int name;
        public readonly int didId;
        public readonly int continuationHolding;
        public readonly int supportPid;
        public readonly int byteLength;

        /// <summary>
        /// Matches "&lt;Cus&gt;" anywhere in a header, ignoring case; Singleline lets ".*" also
        /// span line breaks.
        /// </summary>
        private static readonly Regex reg = new Regex(@"<Cus>.*", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        public int CusGroup { get; private set; }

        /// <summary>
        /// Holds the lower-cased text of every "&lt;Cus&gt;" header, in column order.
        /// </summary>
        public List<string> list { get; private set; }

        public PqColumnIndex(string[] header)
            : base(header, true)
        {
            Dictionary<string, int> temp = new Dictionary<string, int>(header.Length);
            list = new List<string>();
            // CusGroup stays -1 when no header matches; otherwise it holds the position of the
            // first matching column.
            CusGroup = -1;
            for (int i = 0; i < header.Length; i++)
            {
                if (reg.IsMatch(header[i]))
                {
                    list.Add(header[i].ToLower());
                    if (CusGroup == -1)
                    {
                        CusGroup = i;
                    }

                    continue;
                }

                // Dictionary.Add throws an ArgumentException when two non-"<Cus>" headers are
                // equal after lower-casing, so such headers make the constructor fail.
                temp.Add(header[i].ToLower(), i);
            }

            // Both spellings take the larger value, which is the column position when only one of
            // the columns exists. For example, -1 and 7 become 7 and 7.
            if (this.noOfDecimalPlaceDigits > this.noOfDecimalPlacesDigits)
            {
                this.noOfDecimalPlacesDigits = this.noOfDecimalPlaceDigits;
            }
            else
            {
                this.noOfDecimalPlaceDigits = this.noOfDecimalPlacesDigits;
            }
        }
    }
}
