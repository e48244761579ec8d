// Stand-in for Cobra's plug-in interface library: field mapping and the helper FieldValue.
using Cobra.ErpConnectBL.Interfaces;

namespace Cobra.ErpConnectBL.Configuration
{
    public class FieldLink
    {
        public string CobraFieldName { get; set; }
        public string ErpFieldName { get; set; }
        public bool IsIdent { get; set; }
        public bool Override { get; set; }
    }

    public class FieldMapping
    {
        public FieldLink[] Mappings { get; set; }
    }
}

namespace Cobra.ErpConnectBL.Helper
{
    public class FieldValue : IFieldValue
    {
        public string Caption { get; set; }
        public string Name { get; set; }
        public FieldType Type { get; set; }
        public bool IsSystem { get; set; }
        public object Value { get; set; }
    }
}
