// Stand-in for Cobra's plug-in interface library: the members that the plug-in GSOfficeWawi uses
// and that example/, Cobra's part, reads. Cobra itself is a host program that cannot be had here.
using System;
using System.Collections.Generic;
using System.Drawing;
using Cobra.ErpConnectBL.Configuration;

namespace Cobra.ErpConnectBL.Interfaces
{
    public enum ErpCommand { WawiLogin, WawiOrder, WawiOpenErpSystem, CustomCommand1, CustomCommand2 }

    public enum ButtonStyle { SmallImage, LargeImageWithText }

    public enum ErpSupports { CreateRecord, DeleteRecord, UpdateRecord, Attachments, ReadRecord }

    public enum TransferMode { SaveErpisObendrauf, UpdateAdressstamm, UpdateAdresskontakte, InsertAdressstamm, InsertAdresskontakte }

    public enum FieldType { String, Long, Float, DateTime, Bool, AlphaNumeric = String, Integer = Long, Real = Float }

    public interface IFieldMetaInformation
    {
        string Caption { get; }
        string Name { get; }
        FieldType Type { get; }
        bool IsSystem { get; }
    }

    public interface IFieldValue : IFieldMetaInformation
    {
        object Value { get; }
    }

    public class ErpCompany
    {
        public ErpCompany(string name, string connectionInfo)
        {
            Name = name;
            ConnectionInfo = connectionInfo;
        }

        public string Name { get; private set; }
        public string ConnectionInfo { get; private set; }
    }

    public class CommandItem
    {
        public string Caption { get; set; }
    }

    public class ToolbarItem
    {
        public int Position { get; set; }
        public ButtonStyle ButtonStyle { get; set; }
    }

    public class ErpCommandItem : CommandItem
    {
        public ErpCommandItem(ErpCommand command, string caption, Image image)
        {
            Command = command;
            Caption = caption;
            Image = image;
        }

        public ErpCommand Command { get; private set; }
        public Image Image { get; private set; }
        public ToolbarItem ToolbarItem { get; } = new ToolbarItem();
    }

    public interface IErpBinding
    {
        IFieldMetaInformation PrimaryKeyFieldName { get; }
        IFieldMetaInformation TimeStampFieldName { get; }
        string[] AdressTypes { get; }
        int Count { get; }
        IEnumerable<IFieldMetaInformation> AdressMetaInfo { get; }
        FieldMapping FieldMappingSuggestion { get; }
        ErpCompany Bind();
        void Login(ErpCompany companyToOpen, string cobraUser);
        IErpSession CreateSession();
        bool Supports(ErpSupports support);
        bool Open(IEnumerable<IFieldMetaInformation> recordFields);
        bool Open(IEnumerable<IFieldMetaInformation> recordFields, DateTime from);
        bool Open(IEnumerable<IFieldMetaInformation> recordFields, string[] AdressTypes);
        bool Open(IEnumerable<IFieldMetaInformation> recordFields, DateTime from, string[] AdressTypes);
        IFieldValue[] Next();
        IFieldValue[][] GetCurrentSubRecords(IFieldValue[] mainRecordValues);
    }

    public interface IErpSession
    {
        IErpBinding Binding { get; }
        ErpCompany Company { get; }
        string NavPaneDirectoryName { get; }
        string ToolbarName { get; }
        ErpCommandItem[] SupportedCommands { get; }
        object CreateDataSource(string commandName);
        object CreateSubDataSource(string commandName, object values);
        void RowDoubleClick(object rowObject);
        CommandItem[] GetContextMenuForRow(object rowObject);
        void ContextMenuItemClicked(CommandItem commandItem, object rowObject);
        void OpenErpSystem();
        void ShowCustomer(string customerNumber);
        bool UpdateOrInsertCustomer(ref string customerNumber, IFieldValue[] values, TransferMode mode);
        bool UpdateOrInsertCustomer(ref string mainCustomerNumber, IFieldValue[] mainValues, ref string subCustomerNumber, IFieldValue[] subValues, TransferMode mode);
        void CreateReceipt(string customerNumber);
        string[] QueryCustomers();
        void ExecuteCustomCommand(int commandIndex);
    }
}
