/*
 * Drives CommonData against a live database and checks each effect either in what a call returns
 * or by reading tables back over a separate connection. Data is made unique with fresh GUIDs or
 * written with INSERT IGNORE, so reruns against the same database keep the counts and single-row
 * checks true. DataHelper.EndTransaction is checked here too because it needs a real transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using PELTANIX.VUE.Common.Data;
using PELTANIX.VUE.Common.Entities;
using Xunit;

/// <summary>
/// Balance is nullable so a DBNull column can be checked to leave it null.
/// </summary>
public class Customer : BaseEntity
{
    public int Id { get; set; }
    public string Name { get; set; }
    public decimal? Balance { get; set; }
}

/// <summary>Runs against the MariaDB database that build.sh loads with src/Database/Schema.sql.</summary>
public class CommonDataTests
{
    /// <summary>
    /// xUnit builds a new instance of the test class per test, so each test gets its own
    /// CommonData.
    /// </summary>
    private readonly CommonData _data = new CommonData();

    private static DbCommand Command(DbConnection connection, string sql, params object[] values)
    {
        DbCommand command = connection.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@p" + i;
            parameter.Value = values[i];
            command.Parameters.Add(parameter);
        }
        return command;
    }

    /// <summary>
    /// Opens and disposes its own connection per call, so it sees only committed rows; it also runs
    /// the INSERT, whose scalar result is ignored.
    /// </summary>
    private object Scalar(string sql, params object[] values)
    {
        using (DbConnection connection = _data.Database.CreateConnection())
        {
            connection.Open();
            return Command(connection, sql, values).ExecuteScalar();
        }
    }

    [Fact]
    public void ConvertToObjectWithAdditionalData_SetsPropertiesAndKeepsTheRest()
    {
        var dt = new DataTable();
        // Id comes as long to check conversion to the int property.
        dt.Columns.Add("Id", typeof(long));
        dt.Columns.Add("Name", typeof(string));
        dt.Columns.Add("Balance", typeof(object));
        // The padded name and value expect trimming: the assertions want Region and North.
        dt.Columns.Add(" Region ", typeof(string));
        dt.Rows.Add(7L, "Ann", DBNull.Value, " North ");

        Customer customer = _data.ConvertToObjectWithAdditionalData<Customer>(dt);
        Assert.Equal(7, customer.Id);
        Assert.Equal("Ann", customer.Name);
        Assert.Null(customer.Balance);
        AdditionalData extra = Assert.Single(customer.AdditionalDataList);
        Assert.Equal("Region", extra.Key);
        Assert.Equal("North", extra.Value);

        dt.Columns.Remove(" Region ");
        // With every column matched to a property, the list is expected to be null rather than
        // empty.
        Assert.Null(_data.ConvertToObjectWithAdditionalData<Customer>(dt).AdditionalDataList);
        dt.Rows.Clear();
        Assert.Null(_data.ConvertToObjectWithAdditionalData<Customer>(dt));
    }

    [Fact]
    public void ValidateCustomDBRules_ReturnsTheBrokenRules()
    {
        BrokenRule warning = Assert.Single(_data.ValidateCustomDBRules("<Customer><Name>Ann</Name><Email/></Customer>"));
        Assert.Equal(MessageType.Warning, warning.MessageType);
        Assert.Equal("Email should be given.", warning.Message);

        // Only the empty Name fires, as a single error; with both filled nothing is broken.
        List<BrokenRule> broken = _data.ValidateCustomDBRules("<Customer><Name></Name><Email>a@b.c</Email></Customer>");
        Assert.Equal(MessageType.Error, Assert.Single(broken).MessageType);
        Assert.Empty(_data.ValidateCustomDBRules("<Customer><Name>Ann</Name><Email>a@b.c</Email></Customer>"));
    }

    [Fact]
    public void GetUDFFieldInfo_ReturnsTheEntitysFields()
    {
        // INSERT IGNORE skips a row that would break a unique key instead of failing, so reruns
        // reuse the same data.
        Scalar("INSERT IGNORE INTO UDFieldData VALUES (@p0, @p1, @p2, @p3)", "Customer", "41", "Tier", "Gold");
        DataTable fields = _data.GetUDFFieldInfo("<UDFieldCriteria><EntityName>Customer</EntityName></UDFieldCriteria>", "<Customer><Id>41</Id></Customer>");
        DataRow field = Assert.Single(fields.Rows.Cast<DataRow>());
        Assert.Equal("Tier", field["FieldName"]);
        Assert.Equal("Gold", field["FieldValue"]);
    }

    [Fact]
    public void SaveServiceTrackingInfo_StoresTheXml()
    {
        // A fresh GUID makes the XML unique, so a count of exactly one means this call stored one
        // row.
        string xml = "<Tracking><Id>" + Guid.NewGuid() + "</Id></Tracking>";
        _data.SaveServiceTrackingInfo(xml);
        Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM ServiceTrackingInfo WHERE TrackingXml = @p0", xml)));
    }

    [Fact]
    public void LogPerformanceMetrics_StoresTheXmlWithItsLayer()
    {
        string xml = "<Performance><Id>" + Guid.NewGuid() + "</Id></Performance>";
        // The layer argument is expected back in the Source column.
        new CommonData("VueReports").LogPerformanceMetrics(xml, "Data");
        Assert.Equal("Data", Scalar("SELECT Source FROM PerformanceInfo WHERE PerformanceXml = @p0", xml));
    }

    [Fact]
    public void GetNlogConfiguration_KnownAndUnknownComponent()
    {
        Assert.StartsWith("<nlog>", _data.GetNlogConfiguration("Service"));
        // An unknown component gives an empty string, not null.
        Assert.Equal("", _data.GetNlogConfiguration("Unknown"));
    }

    [Fact]
    public void IsPerformanceLoggingEnabled_ByLayer()
    {
        Assert.True(new CommonData("VueReports").IsPerformanceLoggingEnabled("Service"));
        Assert.False(_data.IsPerformanceLoggingEnabled("Data"));
        // An unknown layer is expected to read as off rather than throw.
        Assert.False(_data.IsPerformanceLoggingEnabled("Unknown"));
    }

    [Fact]
    public void EndTransaction_CommitsOrRollsBackAndCloses()
    {
        // Runs once committing and once rolling back, each with its own XML.
        foreach (bool commit in new[] { true, false })
        {
            string xml = "<Transaction>" + Guid.NewGuid() + "</Transaction>";
            DbConnection connection = _data.Database.CreateConnection();
            connection.Open();
            DbTransaction transaction = connection.BeginTransaction();
            DbCommand command = Command(connection, "INSERT INTO ServiceTrackingInfo (TrackingXml) VALUES (@p0)", xml);
            // Binds the insert to the transaction that EndTransaction then ends.
            command.Transaction = transaction;
            command.ExecuteNonQuery();

            DataHelper.EndTransaction(transaction, commit);
            // EndTransaction is expected to close the connection it got from the transaction.
            Assert.Equal(ConnectionState.Closed, connection.State);
            // Counted over a new connection: one row after commit, none after rollback.
            Assert.Equal(commit ? 1L : 0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM ServiceTrackingInfo WHERE TrackingXml = @p0", xml)));
        }
    }
}
