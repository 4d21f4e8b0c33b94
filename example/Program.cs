/*
 * Makes one CommonData and sends it each kind of request in turn: XML rule checks and field
 * lookups that give back rows, a DataTable mapped onto the nested Customer, and tracking, NLog and
 * performance calls keyed by the name Service. Only the metrics call depends on an earlier one: it
 * runs only when the enabled check for Service says yes.
 */
using System;
using System.Data;
using PELTANIX.VUE.Common.Data;
using PELTANIX.VUE.Common.Entities;

/// <summary>
/// Builds a CommonData from App.config, calls each of its jobs once and prints what comes back.
/// </summary>
public static class Program
{
    /// <summary>
    /// Subclass of BaseEntity, so columns without a matching property can land in
    /// AdditionalDataList.
    /// </summary>
    public class Customer : BaseEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public static void Main()
    {
        var data = new CommonData();
        Console.WriteLine("Database type: " + data.DatabaseType);

        foreach (BrokenRule rule in data.ValidateCustomDBRules("<Customer><Id>1</Id><Name></Name></Customer>"))
        {
            Console.WriteLine("Broken rule: " + rule.MessageType + ": " + rule.Message);
        }

        // A null table prints as zero fields.
        DataTable fields = data.GetUDFFieldInfo("<UDFieldCriteria><EntityName>Customer</EntityName></UDFieldCriteria>", "<Customer><Id>1</Id></Customer>");
        Console.WriteLine("User-defined fields of customer 1: " + (fields == null ? 0 : fields.Rows.Count));

        var table = new DataTable();
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Region", typeof(string));
        table.Rows.Add(1, "Ann", "North");
        // Region has no property on Customer, so it is the column expected as the first
        // AdditionalDataList entry.
        Customer customer = data.ConvertToObjectWithAdditionalData<Customer>(table);
        Console.WriteLine("Customer: " + customer.Id + " " + customer.Name + ", " + customer.AdditionalDataList[0].Key + " = " + customer.AdditionalDataList[0].Value);

        // The sortable "s" format keeps the time free of culture-specific text.
        data.SaveServiceTrackingInfo("<Tracking><Service>Example</Service><At>" + DateTime.Now.ToString("s") + "</At></Tracking>");
        Console.WriteLine("Service tracking saved.");

        Console.WriteLine("NLog configuration of Service: " + data.GetNlogConfiguration("Service"));

        bool enabled = data.IsPerformanceLoggingEnabled("Service");
        Console.WriteLine("Performance logging of Service: " + (enabled ? "on" : "off"));
        if (enabled)
        {
            data.LogPerformanceMetrics("<Performance><Method>Main</Method><Milliseconds>1</Milliseconds></Performance>", "Service");
            Console.WriteLine("Performance metrics logged.");
        }
    }
}
