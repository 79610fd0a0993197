/*
 * Holds the decoded fields of two frame kinds that share one header constant: a ranking frame with
 * a type, a status and twenty ranked text entries, and a request frame that carries only an
 * EnumTop20Type value. Each data class has Clear, which resets its fields to a known value, and
 * Clone, which makes a separate object with the same field values. The ranking class also exposes
 * its twenty entries as one indexed collection, built from the individual properties when it is
 * read. Each event argument class casts the frame data it is given to one matching data type and
 * keeps that typed reference for handlers, so each must be paired with its own data class.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    #region Frame data
    /// <summary>
    /// Text fields of one top-20 ranking frame, with Top1 to Top20 in rank order.
    /// </summary>
    public class Top20FrameData : IFramingData
    {
        public const string Header = "IQP|4";
        /// <summary>
        /// These fields start as null when the object is constructed and become empty strings only
        /// after Clear, so a fresh instance read before Clear or any assignment reports null
        /// everywhere, including in FullTop20.
        /// </summary>
        private string _Top20Type;
        private string _Top20Status;
        /// <summary>
        /// Top1 to Top20 map one to one onto FullTop20 slots; adding or removing a rank means
        /// changing the array size, the copy steps in FullTop20, Clear and Clone together.
        /// </summary>
        private string _Top1;
        private string _Top2;
        private string _Top3;
        private string _Top4;
        private string _Top5;
        private string _Top6;
        private string _Top7;
        private string _Top8;
        private string _Top9;
        private string _Top10;
        private string _Top11;
        private string _Top12;
        private string _Top13;
        private string _Top14;
        private string _Top15;
        private string _Top16;
        private string _Top17;
        private string _Top18;
        private string _Top19;
        private string _Top20;
        /// <summary>
        /// Cached backing array for FullTop20. It is created on first use and refilled on every
        /// read.
        /// </summary>
        private string[] _fulltop20;

        /// <summary>
        /// The setter stores any string as given, including null, with no validation or trimming.
        /// </summary>
        public string Top20Type
        {
            get
            {
                return _Top20Type;
            }
            set
            {
                _Top20Type = value;
            }
        }

        /// <summary>
        /// Stored as free text; nothing in this class checks or interprets the status value.
        /// </summary>
        public string Top20Status
        {
            get
            {
                return _Top20Status;
            }
            set
            {
                _Top20Status = value;
            }
        }

        public string Top1
        {
            get
            {
                return _Top1;
            }
            set
            {
                _Top1 = value;
            }
        }

        public string Top2
        {
            get
            {
                return _Top2;
            }
            set
            {
                _Top2 = value;
            }
        }

        public string Top3
        {
            get
            {
                return _Top3;
            }
            set
            {
                _Top3 = value;
            }
        }

        public string Top4
        {
            get
            {
                return _Top4;
            }
            set
            {
                _Top4 = value;
            }
        }

        public string Top5
        {
            get
            {
                return _Top5;
            }
            set
            {
                _Top5 = value;
            }
        }

        public string Top6
        {
            get
            {
                return _Top6;
            }
            set
            {
                _Top6 = value;
            }
        }

        public string Top7
        {
            get
            {
                return _Top7;
            }
            set
            {
                _Top7 = value;
            }
        }

        public string Top8
        {
            get
            {
                return _Top8;
            }
            set
            {
                _Top8 = value;
            }
        }

        public string Top9
        {
            get
            {
                return _Top9;
            }
            set
            {
                _Top9 = value;
            }
        }

        public string Top10
        {
            get
            {
                return _Top10;
            }
            set
            {
                _Top10 = value;
            }
        }

        public string Top11
        {
            get
            {
                return _Top11;
            }
            set
            {
                _Top11 = value;
            }
        }

        public string Top12
        {
            get
            {
                return _Top12;
            }
            set
            {
                _Top12 = value;
            }
        }

        public string Top13
        {
            get
            {
                return _Top13;
            }
            set
            {
                _Top13 = value;
            }
        }

        public string Top14
        {
            get
            {
                return _Top14;
            }
            set
            {
                _Top14 = value;
            }
        }

        public string Top15
        {
            get
            {
                return _Top15;
            }
            set
            {
                _Top15 = value;
            }
        }

        public string Top16
        {
            get
            {
                return _Top16;
            }
            set
            {
                _Top16 = value;
            }
        }

        public string Top17
        {
            get
            {
                return _Top17;
            }
            set
            {
                _Top17 = value;
            }
        }

        public string Top18
        {
            get
            {
                return _Top18;
            }
            set
            {
                _Top18 = value;
            }
        }

        public string Top19
        {
            get
            {
                return _Top19;
            }
            set
            {
                _Top19 = value;
            }
        }

        public string Top20
        {
            get
            {
                return _Top20;
            }
            set
            {
                _Top20 = value;
            }
        }

        /// <summary>
        /// Builds a 20-entry collection from Top1 to Top20 on every read. Index 0 holds Top1 and
        /// index 19 holds Top20.
        /// </summary>
        public System.Collections.ObjectModel.Collection<string> FullTop20
        {
            // Writing to the returned collection, such as adding an item or replacing an entry,
            // changes only that collection's own list and never the Top properties or the cached
            // array.
            get
            {
                // The array is allocated once per instance with a fixed length of 20; later reads
                // overwrite the same slots rather than allocating again.
                if (_fulltop20 == null)
                    _fulltop20 = new string[20];
                // Each slot is reassigned from its property on every read, so a change to Top5
                // between two reads shows up at index 4 of the second collection. Example: with
                // Top1 = "A" and Top20 = "Z", the result has Count 20, [0] = "A" and [19] = "Z",
                // and slots for unset ranks hold null.
                _fulltop20[0] = this.Top1;
                _fulltop20[1] = this.Top2;
                _fulltop20[2] = this.Top3;
                _fulltop20[3] = this.Top4;
                _fulltop20[4] = this.Top5;
                _fulltop20[5] = this.Top6;
                _fulltop20[6] = this.Top7;
                _fulltop20[7] = this.Top8;
                _fulltop20[8] = this.Top9;
                _fulltop20[9] = this.Top10;
                _fulltop20[10] = this.Top11;
                _fulltop20[11] = this.Top12;
                _fulltop20[12] = this.Top13;
                _fulltop20[13] = this.Top14;
                _fulltop20[14] = this.Top15;
                _fulltop20[15] = this.Top16;
                _fulltop20[16] = this.Top17;
                _fulltop20[17] = this.Top18;
                _fulltop20[18] = this.Top19;
                _fulltop20[19] = this.Top20;
                // The collection holds a copy of the cached array, so a later read of FullTop20
                // leaves what earlier collections show.
                return new System.Collections.ObjectModel.Collection<string>(new System.Collections.Generic.List<string>(_fulltop20));
            }
        }

        /// <summary>
        /// Sets every field to an empty string, so the parser can append to it and FullTop20 holds
        /// no nulls after a reset.
        /// </summary>
        public void Clear()
        {
            // Type and status are reset together with the ranks, so nothing from a previous frame
            // survives a Clear.
            this.Top20Type = "";
            this.Top20Status = "";
            this.Top1 = "";
            this.Top2 = "";
            this.Top3 = "";
            this.Top4 = "";
            this.Top5 = "";
            this.Top6 = "";
            this.Top7 = "";
            this.Top8 = "";
            this.Top9 = "";
            this.Top10 = "";
            this.Top11 = "";
            this.Top12 = "";
            this.Top13 = "";
            this.Top14 = "";
            this.Top15 = "";
            this.Top16 = "";
            this.Top17 = "";
            this.Top18 = "";
            this.Top19 = "";
            this.Top20 = "";
        }

        /// <summary>
        /// Copies the scalar fields only. The clone builds its own FullTop20 array when that
        /// property is first read.
        /// </summary>
        public Top20FrameData Clone()
        {
            // The new instance starts with null fields and no cached array. Every string field is
            // then assigned from this one, and because strings are immutable, the shared
            // references cannot be altered through either object.
            Top20FrameData target = new Top20FrameData();
            // Type and status are copied along with the ranks, so the clone is a full snapshot of
            // this frame at the moment of the call.
            target.Top20Type = Top20Type;
            target.Top20Status = Top20Status;
            target.Top1 = Top1;
            target.Top2 = Top2;
            target.Top3 = Top3;
            target.Top4 = Top4;
            target.Top5 = Top5;
            target.Top6 = Top6;
            target.Top7 = Top7;
            target.Top8 = Top8;
            target.Top9 = Top9;
            target.Top10 = Top10;
            target.Top11 = Top11;
            target.Top12 = Top12;
            target.Top13 = Top13;
            target.Top14 = Top14;
            target.Top15 = Top15;
            target.Top16 = Top16;
            target.Top17 = Top17;
            target.Top18 = Top18;
            target.Top19 = Top19;
            target.Top20 = Top20;
            return target;
        }
    }


    // send data frame
    public class RequestTop20FrameData : IFramingData
    {
        /// <summary>
        /// The same header as a ranking frame. A request differs only in carrying a single type
        /// character.
        /// </summary>
        public const string Header = "IQP|4";
        /// <summary>
        /// Holds the default value of EnumTop20Type until Top20Type is set or Clear runs.
        /// </summary>
        private EnumTop20Type _type;

        /// <summary>
        /// The setter stores the value as given without any check.
        /// </summary>
        public EnumTop20Type Top20Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Clear sets the type back to Top20FrequecyRG rather than leaving it unset.
        /// </summary>
        public void Clear()
        {
            this._type = EnumTop20Type.Top20FrequecyRG;
        }

        /// <summary>
        /// A detached copy for the event, because _ReqTop20Data is cleared on reset.
        /// </summary>
        public RequestTop20FrameData Clone()
        {
            // Assigning the private field directly bypasses the Top20Type setter. That setter
            // performs only the same assignment, so the clone ends up equal to this instance.
            RequestTop20FrameData target = new RequestTop20FrameData();
            target._type = this._type;
            return target;
        }
    }
    #endregion

    #region Frame event args
    /// <summary>
    /// Event payload for a received ranking. The constructor throws InvalidCastException if given
    /// any other frame data type.
    /// </summary>
    public class Top20EventArgs : NewFrameEventArgs
    {
        public Top20EventArgs(IFramingData data) : base(data)
        {
            // The reference is kept as is, not cloned, so handlers see the very object the caller
            // passed in. The cast itself accepts null and would leave Top20Data null.
            _top20 = (Top20FrameData)data;
        }

        private Top20FrameData _top20;

        public Top20FrameData Top20Data
        {
            get
            {
                return this._top20;
            }
            // Replacing Top20Data changes only this typed field; this setter does not update the
            // object handed to the base constructor.
            set
            {
                this._top20 = value;
            }
        }
    }

    /// <summary>
    /// Event payload for a received top-20 request. The constructor throws InvalidCastException if
    /// given any other frame data type.
    /// </summary>
    public class RequestTop20EventArgs : NewFrameEventArgs
    {
        public RequestTop20EventArgs(IFramingData data) : base(data)
        {
            // The same instance is stored without copying, so any later change made to it through
            // another reference is visible through RequestType.
            _reqdata = (RequestTop20FrameData)data;
        }

        private RequestTop20FrameData _reqdata;

        /// <summary>
        /// Despite its name, this returns the whole request data object; the requested type itself
        /// is read as RequestType.Top20Type.
        /// </summary>
        public RequestTop20FrameData RequestType
        {
            get
            {
                return this._reqdata;
            }
            set
            {
                this._reqdata = value;
            }
        }
    }
    #endregion
}
