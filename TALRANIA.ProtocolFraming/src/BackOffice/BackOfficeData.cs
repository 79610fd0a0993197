using System.Collections.Generic;

namespace TALRANIA.ProtocolFraming.BackOffice
{
    /// <summary>
    /// Base class cho các kiểu bản tin Backoffice
    /// </summary>
    public class BackOfficeData : IFramingData
    {
        // Instruct, không có ý nghĩa, giữ nguyên để tương thích các hàm trước đây
        private string _Instruct;
        // Mã tin nhắn
        private string _SequenceNumber;
        // Loại tin nhắn
        private string _PacketType;

        public string Instruct
        {
            get { return _Instruct; }
            set { _Instruct = value; }
        }

        public string SequenceNumber
        {
            get { return _SequenceNumber; }
            set { _SequenceNumber = value; }
        }

        public string PacketType
        {
            get { return _PacketType; }
            set { _PacketType = value; }
        }

        private List<string> _Fields = new List<string>();

        public System.Collections.ObjectModel.Collection<string> Fields
        {
            // The Collection wraps _Fields without copying it, so Add and indexer writes through
            // this property change the stored list.
            get { return new System.Collections.ObjectModel.Collection<string>(_Fields); }
        }

        public BackOfficeData()
        {
            Instruct = "";
            _Fields.Clear();
        }

        /// <summary>
        /// Copies the values, so the copy shares no list with the source. The event handlers rely
        /// on this.
        /// </summary>
        public BackOfficeData(BackOfficeData source)
        {
            Instruct = source.Instruct;
            SequenceNumber = source.SequenceNumber;
            PacketType = source.PacketType;
            _Fields.Clear();
            _Fields.AddRange(source.Fields);
        }


        /// <summary>
        /// Uses "" instead of null, because the parser appends to SequenceNumber and PacketType
        /// with +=.
        /// </summary>
        public void Clear()
        {
            Instruct = "";
            SequenceNumber = "";
            PacketType = "";
            _Fields.Clear();
        }
        // Hàm thêm giá trị vào danh sách các giá trị
        public void AddField(string dataField)
        {
            _Fields.Add(dataField);
        }
        // Độ dài của bản tin
        public int DataLength
        {
            get { return Fields.Count; }
        }
    }
}
