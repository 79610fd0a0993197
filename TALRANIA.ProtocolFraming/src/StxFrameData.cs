using System;
using System.Collections.Generic;
using System.Globalization;
using TALRANIA.ProtocolFraming.BackOffice;

namespace TALRANIA.ProtocolFraming
{
    /// <summary>
    /// A BackOfficeData whose fields have names: the field order of each packet type is one list
    /// (RTProtocol, MIProtocol), and the typed frames read and write their properties by name
    /// through this indexer.
    /// </summary>
    public abstract class StxFrameData : BackOfficeData
    {
        /// <summary>A new frame of this packet type, with every field of its layout empty.</summary>
        protected StxFrameData(int packetType, int fieldCount)
        {
            SequenceNumber = "0";
            PacketType = packetType.ToString(CultureInfo.InvariantCulture);
            for (int i = 0; i < fieldCount; i++)
                AddField("");
        }

        /// <summary>A copy of a received frame, all of its fields included.</summary>
        protected StxFrameData(BackOfficeData source)
            : base(source)
        {
        }

        /// <summary>Field names of this frame's packet type, in wire order.</summary>
        protected abstract IList<string> FieldNames { get; }

        /// <summary>
        /// The field of that name; a field missing from a short frame reads as "". A name outside
        /// the layout is a programming error and throws.
        /// </summary>
        public string this[string name]
        {
            get
            {
                int i = IndexOf(name);
                return i < Fields.Count ? Fields[i] : "";
            }
            set
            {
                int i = IndexOf(name);
                var fields = Fields;
                while (fields.Count <= i)
                    fields.Add("");
                fields[i] = value ?? "";
            }
        }

        private int IndexOf(string name)
        {
            int i = FieldNames.IndexOf(name);
            if (i < 0)
                throw new ArgumentException("Packet type " + PacketType + " has no field " + name, nameof(name));
            return i;
        }
    }
}

namespace TALRANIA.ProtocolFraming
{
    /// <summary>
    /// The packets of one STX protocol (RTProtocol, MIProtocol): each packet type number with its
    /// field names in wire order and the typed copy a received frame becomes.
    /// </summary>
    public class PacketTable<TData> : Dictionary<int, (string[] Fields, Func<BackOfficeData, TData> Copy)>
        where TData : StxFrameData
    {
        /// <summary>Field names of a packet type in wire order; none for an unknown type.</summary>
        public string[] FieldsOf(string packetType)
        {
            return TryGetValue(ToInt(packetType), out var p) ? p.Fields : new string[0];
        }

        /// <summary>The typed copy of a received frame; an unknown type becomes fallback(frame).</summary>
        public TData Retype(BackOfficeData frame, Func<BackOfficeData, TData> fallback)
        {
            return TryGetValue(ToInt(frame.PacketType), out var p) ? p.Copy(frame) : fallback(frame);
        }

        private static int ToInt(string text)
        {
            int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out int n);
            return n;
        }
    }
}
