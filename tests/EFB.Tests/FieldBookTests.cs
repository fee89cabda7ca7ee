using System.Data.SqlServerCe;
using System.IO;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The field-book database: New, Open, Save As, validation and the index lookups.
    /// </summary>
    public class FieldBookTests
    {
        [Fact]
        public void NewGivesAValidFieldBookWithTheUntitledSegmentActive()
        {
            Ui.NewBook();
            Ui.Run(delegate
            {
                var app = Ui.Form.Application();
                string path = Ui.Form.EFB_Filepath;
                Assert.True(File.Exists(path));
                Assert.StartsWith("Untitled (", Path.GetFileName(path));
                Assert.True(app.Data.ValidateDatabase(path));
                SqlCeDataReader reader = app.Data.Segments.CreatePrimaryDataReader(app.ActiveSegmentID);
                Assert.True(app.Data.Read(reader));
                Assert.Equal("Untitled", app.Data.Segments.GetString(reader, "ProjectName"));
                Assert.Equal("ENGLISH", app.Data.Segments.GetString(reader, "Units"));
            });
        }
    }
}
