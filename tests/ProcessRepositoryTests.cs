/*
 * Tests ProcessRepository against a real SQLite file. The constructor creates the file from
 * ProcessRecord.sql and Dispose deletes it. Each test uses only the repository's public methods.
 * The assertions fix the default values, which columns each update changes, null for ids and names
 * that match no row, and the newest-first order of lookups by serial number.
 */
using Biz.Process.Repositories;
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Biz.Process.Tests
{
    // Each test gets a fresh SQLite file, its table made from the schema that src/ ships.
    public class ProcessRepositoryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, and each instance gets a new GUID file name, so no
        /// test sees rows left by another.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly ProcessRepository _repository;

        public ProcessRepositoryTests()
        {
            var connectionString = $"Data Source={_file}";
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProcessRecord.sql"));
                command.ExecuteNonQuery();
            }
            _repository = new ProcessRepository(new SolleRa.Sugar.Sugar(connectionString));
        }

        /// <summary>
        /// Runs after every test and removes that test's database file.
        /// </summary>
        public void Dispose() => File.Delete(_file);

        [Fact]
        public async Task AddProcess_InsertsRowsWithDefaultsAndReturnsTheirIds()
        {
            var withSerial = await _repository.AddProcess("SN1", "焊接", "装配");
            // The two-argument overload takes no serial number.
            var withoutSerial = await _repository.AddProcess("涂装", "喷涂");

            var first = await _repository.GetProcessById(withSerial);
            var second = await _repository.GetProcessById(withoutSerial);
            Assert.Equal(("SN1", "焊接", "装配", "OK"), (first.SerialNo, first.ProcessName, first.ProcessType, first.Quality));
            // A record added without a serial gets an empty string rather than null, and both
            // overloads default Quality to "OK".
            Assert.Equal(("", "涂装", "喷涂", "OK"), (second.SerialNo, second.ProcessName, second.ProcessType, second.Quality));
            // AddProcess fills EndTime when the row is inserted. UpdateTime stays null until
            // UpdateProcess runs.
            Assert.NotNull(first.EndTime);
            Assert.Null(first.UpdateTime);
        }

        [Fact]
        public async Task StartProcess_StoresModelTypeAndReturnsId()
        {
            var id = await _repository.StartProcess("拧紧", "装配", "A1");

            var record = await _repository.GetProcessById(id);
            Assert.Equal(("拧紧", "A1"), (record.ProcessName, record.TargetModelType));
        }

        [Fact]
        public async Task StopProcess_WritesEndTimeOnlyAndIgnoresUnknownId()
        {
            var id = await _repository.StartProcess("拧紧", "装配", "A1");
            var before = await _repository.GetProcessById(id);
            await Task.Delay(1100); // the end time written by the database has whole seconds

            await _repository.StopProcess(id);
            // id + 1 matches no row, so this call must complete without throwing and without
            // changing the row under test.
            await _repository.StopProcess(id + 1);

            var after = await _repository.GetProcessById(id);
            // The end time must have moved, which the 1.1 s delay makes visible at whole-second
            // precision. The identity and start and create times must stay as StartProcess wrote
            // them.
            Assert.NotEqual(before.EndTime, after.EndTime);
            Assert.Equal((before.ProcessName, before.ProcessType, before.TargetModelType, before.StartTime, before.CreateTime),
                (after.ProcessName, after.ProcessType, after.TargetModelType, after.StartTime, after.CreateTime));
        }

        [Fact]
        public async Task UpdateProcess_SetsUpdateTime()
        {
            // The model type argument is optional.
            var id = await _repository.StartProcess("拧紧", "装配");

            await _repository.UpdateProcess(id);

            Assert.NotNull((await _repository.GetProcessById(id)).UpdateTime);
        }

        [Fact]
        public async Task UpdateProcessVin_StoresVinAsSerialNo()
        {
            var id = await _repository.StartProcess("拧紧", "装配");

            await _repository.UpdateProcessVin(id, "VIN1");

            Assert.Equal("VIN1", (await _repository.GetProcessById(id)).SerialNo);
        }

        [Fact]
        public async Task UpdateProcessRemark_OverwritesOrAppends()
        {
            var id = await _repository.StartProcess("拧紧", "装配");
            var other = await _repository.StartProcess("涂装", "喷涂");

            // The first call writes 甲 and the second replaces it with 乙. Appending 丙 then gives
            // 乙丙, with no separator.
            await _repository.UpdateProcessRemark(id, "甲");
            await _repository.UpdateProcessRemark(id, "乙");
            await _repository.UpdateProcessRemark(id, "丙", append: true);
            // Appending to a record whose remark was never set gives just 丁, with nothing in front
            // of it.
            await _repository.UpdateProcessRemark(other, "丁", append: true);

            Assert.Equal("乙丙", (await _repository.GetProcessById(id)).Remark);
            Assert.Equal("丁", (await _repository.GetProcessById(other)).Remark);
        }

        [Fact]
        public async Task GetAllProcesses_ReturnsEveryRow()
        {
            var first = await _repository.AddProcess("焊接", "装配");
            var second = await _repository.AddProcess("涂装", "喷涂");

            // The ids are sorted before comparing, because this test does not depend on the order
            // GetAllProcesses returns.
            Assert.Equal(new[] { first, second }, (await _repository.GetAllProcesses()).Select(x => x.Id).OrderBy(x => x));
        }

        [Fact]
        public async Task GetProcessById_ReturnsRowOrNull()
        {
            await _repository.AddProcess("焊接", "装配");
            var id = await _repository.AddProcess("涂装", "喷涂");

            Assert.Equal("涂装", (await _repository.GetProcessById(id)).ProcessName);
            // id is the last id inserted here, so id + 1 names a row that does not exist.
            Assert.Null(await _repository.GetProcessById(id + 1));
        }

        [Fact]
        public async Task GetProcessByName_ReturnsRowOrNull()
        {
            await _repository.AddProcess("焊接", "装配");
            var id = await _repository.AddProcess("涂装", "喷涂");

            Assert.Equal(id, (await _repository.GetProcessByName("涂装")).Id);
            // An unknown process name yields null rather than an exception.
            Assert.Null(await _repository.GetProcessByName("总装"));
        }

        [Fact]
        public async Task GetProcessBySerialNo_ReturnsThatSerialsRowsNewestFirst()
        {
            var older = await _repository.AddProcess("SN1", "焊接", "装配");
            await _repository.AddProcess("SN2", "焊接", "装配");
            // The pause keeps the two SN1 rows from being inserted at the same instant, so their
            // order can be told apart.
            await Task.Delay(20);
            var newer = await _repository.AddProcess("SN1", "涂装", "喷涂");

            // The SN2 row is left out, and the later SN1 row comes before the earlier one.
            Assert.Equal(new[] { newer, older }, (await _repository.GetProcessBySerialNo("SN1")).Select(x => x.Id));
        }
    }
}
