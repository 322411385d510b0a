/*
 * Checks the analytics code through its public calls, with each test starting from a deleted
 * archive file. Archived data must come back once, split into items by category, with lines of an
 * unknown category or without a space skipped and the file then gone. Data that would push the
 * archive past ArchiveMaxFileSize must not be written. A business event must queue one purchase
 * item carrying its area.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class AnalyticsTests : SceneTest
{
    readonly GA_Archive _archive = new GA_Archive();
    string FilePath { get { return Path.Combine(Application.persistentDataPath, _archive.FILE_NAME); } }

    /// <summary>
    /// xUnit makes a new instance for each Fact, so every test starts with no archive file;
    /// File.Delete does nothing when the file is missing.
    /// </summary>
    public AnalyticsTests() { File.Delete(FilePath); }

    // A JSON array of one object, length chars long.
    static string Json(int length) { return "[{\"k\":\"" + new string('a', length - 10) + "\"}]"; }

    [Fact]
    public void ArchiveIsReadBackOnce()
    {
        _archive.ArchiveData("[{\"event_id\":\"a b\"},{\"event_id\":\"c\"}]", GA_Submit.CategoryType.GA_Event);
        _archive.ArchiveData("[{\"event_id\":\"d\"}]", GA_Submit.CategoryType.GA_Purchase);
        // One line has a category the archive does not know and the other has no space, so neither
        // may add an item.
        File.AppendAllText(FilePath, "GA_Unknown [{\"event_id\":\"e\"}]\nnospace\n");
        var items = _archive.GetArchivedData();
        Assert.Equal(new[] { GA_Submit.CategoryType.GA_Event, GA_Submit.CategoryType.GA_Event, GA_Submit.CategoryType.GA_Purchase }, items.ConvertAll(i => i.Type));
        Assert.Equal(new object[] { "a b", "c", "d" }, items.ConvertAll(i => i.Parameters["event_id"]));
        Assert.False(File.Exists(FilePath));
        Assert.Empty(_archive.GetArchivedData());
    }

    [Fact]
    public void ArchiveDropsDataPastMaxSize()
    {
        var max = GA.SettingsGA.ArchiveMaxFileSize;
        GA.SettingsGA.ArchiveMaxFileSize = 200; // json counts 2 bytes a char
        try
        {
            // Json(101) counts 202 against the 200 limit, so nothing is written; by the same count
            // the GA_Log entry (110 + 92) is dropped and the GA_User one (110 + 90) still fits.
            _archive.ArchiveData(Json(101), GA_Submit.CategoryType.GA_Event);
            Assert.False(File.Exists(FilePath));
            _archive.ArchiveData(Json(100), GA_Submit.CategoryType.GA_Event); // file: 110 bytes
            _archive.ArchiveData(Json(46), GA_Submit.CategoryType.GA_Log);
            _archive.ArchiveData(Json(45), GA_Submit.CategoryType.GA_User);
            Assert.Equal(new[] { GA_Submit.CategoryType.GA_Event, GA_Submit.CategoryType.GA_User }, _archive.GetArchivedData().ConvertAll(i => i.Type));
        }
        finally { GA.SettingsGA.ArchiveMaxFileSize = max; }
    }

    [Fact]
    public void BusinessEventQueuesOnePurchase()
    {
        // The queue is static, so items from other tests are cleared first.
        GA_Queue.Items.Clear();
        new GA_Business().NewEvent("gems", "USD", 99);
        GA.SettingsGA.CustomArea = "shop";
        try { new GA_Business().NewEvent("coins", "EUR", 5); }
        finally { GA.SettingsGA.CustomArea = string.Empty; }
        Assert.Equal(2, GA_Queue.Items.Count);
        var item = GA_Queue.Items[0];
        Assert.Equal(GA_Submit.CategoryType.GA_Purchase, item.Type);
        Assert.Equal("gems", item.Parameters["event_id"]);
        Assert.Equal("USD", item.Parameters["currency"]);
        Assert.Equal("99", item.Parameters["amount"]);
        Assert.Equal("Town", item.Parameters["area"]);
        Assert.Equal("shop", GA_Queue.Items[1].Parameters["area"]);
    }
}
