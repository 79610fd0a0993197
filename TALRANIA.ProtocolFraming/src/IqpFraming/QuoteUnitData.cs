/*
 * Pairs a field identifier with its string value; instances can be built empty, from both strings,
 * or by copying another instance.
 */
namespace TALRANIA.ProtocolFraming.IqpFraming
{
    public class QuoteUnitData
    {
        private string _FieldId;
        private string _FieldValue;

        public string FieldId
        {
            get { return _FieldId; }
            set { _FieldId = value; }
        }

        public string FieldValue
        {
            get { return _FieldValue; }
            set { _FieldValue = value; }
        }

        public override string ToString()
        {
            // Only the value is returned, so the identifier never appears in string output.
            return FieldValue;
        }

        public QuoteUnitData() { }

        /// <summary>
        /// A null source throws when its properties are read.
        /// </summary>
        public QuoteUnitData(QuoteUnitData source)
        {
            _FieldId = source.FieldId;
            _FieldValue = source.FieldValue;
        }

        public QuoteUnitData(string fieldId, string fieldValue)
        {
            _FieldId = fieldId;
            _FieldValue = fieldValue;
        }
    }
}
