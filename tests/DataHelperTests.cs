/*
 * Checks the static DataHelper methods on in-memory DataSets, with no database. A shared builder
 * makes two small related tables; the other cases build their own rows and compare counts, order,
 * messages and table names.
 */
using System;
using System.Data;
using System.Linq;
using PELTANIX.VUE.Common.Data;
using Xunit;

public class DataHelperTests
{
    /// <summary>
    /// Order 1 has two lines and order 2 one; both tables carry OrderId and Region for single and
    /// two-column keys.
    /// </summary>
    private static DataSet OrdersAndLines()
    {
        var dst = new DataSet();
        DataTable orders = dst.Tables.Add("Orders");
        orders.Columns.Add("OrderId", typeof(int));
        orders.Columns.Add("Region", typeof(string));
        orders.Rows.Add(1, "N");
        orders.Rows.Add(2, "S");
        DataTable lines = dst.Tables.Add("Lines");
        lines.Columns.Add("OrderId", typeof(int));
        lines.Columns.Add("Region", typeof(string));
        lines.Rows.Add(1, "N");
        lines.Rows.Add(1, "N");
        lines.Rows.Add(2, "S");
        return dst;
    }

    [Fact]
    public void CreateNAddDataRelation_LinksParentAndChildRows()
    {
        DataSet dst = OrdersAndLines();
        DataHelper.CreateNAddDataRelation(dst, "OrderLines", "Orders", "Lines", "OrderId", "OrderId", true, true);
        Assert.Equal(2, dst.Tables["Orders"].Rows[0].GetChildRows("OrderLines").Length);
        // Both flags were true here, and the relation is expected to be nested.
        Assert.True(dst.Relations["OrderLines"].Nested);

        // Two-column key: order 2 with region S matches its one line.
        DataHelper.CreateNAddDataRelation(dst, "ByRegion", "Orders", "Lines",
            new[] { "OrderId", "Region" }, new[] { "OrderId", "Region" }, false, false);
        Assert.Single(dst.Tables["Orders"].Rows[1].GetChildRows("ByRegion"));
    }

    [Fact]
    public void CreateNAddDataRelation_MissingTables_Throw()
    {
        DataSet dst = OrdersAndLines();
        // Assert.Throws in xUnit wants exactly Exception, not a subclass.
        Exception parent = Assert.Throws<Exception>(() => DataHelper.CreateNAddDataRelation(dst, "R", "Missing", "Lines", "OrderId", "OrderId", true, false));
        Assert.StartsWith("Parent table does not exist", parent.Message);
        Exception child = Assert.Throws<Exception>(() => DataHelper.CreateNAddDataRelation(dst, "R", "Orders", "Missing", "OrderId", "OrderId", true, false));
        Assert.Contains("Child table does not exist", child.Message);
        Assert.Contains("Dataset Table Name: Lines", child.Message);
        // A failed call must leave no relation behind.
        Assert.Empty(dst.Relations);
    }

    [Fact]
    public void SelectDistinct_KeepsFirstOfEachValue()
    {
        var dt = new DataTable("Names");
        dt.Columns.Add("Name", typeof(string));
        dt.Columns.Add("Age", typeof(int));
        dt.Rows.Add("b", 30);
        dt.Rows.Add("A", 40);
        dt.Rows.Add("a", 20);
        dt.Rows.Add("B", 10);

        // Default comparison is case-sensitive, so b, A, a and B stay four values.
        DataTable sensitive = DataHelper.SelectDistinct(dt, "Name", null, null);
        Assert.Equal(4, sensitive.Rows.Count);

        // False turns off case sensitivity, leaving two values.
        DataTable insensitive = DataHelper.SelectDistinct(dt, "Name", "", "", false);
        Assert.Equal(2, insensitive.Rows.Count);
        Assert.Equal("Names", insensitive.TableName);

        // Age < 35 drops A (40); of b (30) and B (10) the expected result keeps B and lists a
        // first.
        DataTable filtered = DataHelper.SelectDistinct(dt, "Name", "Age < 35", "Age", false);
        Assert.Equal(new[] { "a", "B" }, filtered.Rows.Cast<DataRow>().Select(r => (string)r["Name"]));
    }

    [Fact]
    public void GetColumnFormat_ByDataType()
    {
        // c is the .NET standard currency format and 0.00 fixes two decimals; other types get no
        // format.
        Assert.Equal("c", DataHelper.GetColumnFormat("Currency"));
        Assert.Equal("0.00", DataHelper.GetColumnFormat("Double"));
        Assert.Equal(string.Empty, DataHelper.GetColumnFormat("String"));
    }
}
