/*
 * Reads and writes ProcessRecord rows through the SqlSugar client that the injected wrapper
 * returns from GetDb, fetched afresh in each method. Inserts build a record in memory and return
 * the identity the database assigns. That id is what StopProcess, UpdateProcess, UpdateProcessVin
 * and UpdateProcessRemark take to change one column of one row, so a caller must keep it after
 * StartProcess or AddProcess.
 */
using Biz.Process.Models;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biz.Process.Repositories
{
    public class ProcessRepository
    {
        /// <summary>
        /// Wrapper whose GetDb supplies the client used by every query below.
        /// </summary>
        private readonly SolleRa.Sugar.Sugar _db;

        public ProcessRepository(SolleRa.Sugar.Sugar db)
        {
            _db = db;
        }
        // 获取所有工序
        public async Task<List<ProcessRecord>> GetAllProcesses()
            => await _db.GetDb().Queryable<ProcessRecord>().ToListAsync();

        // 根据 ID 获取工序
        public async Task<ProcessRecord> GetProcessById(int id)
            => await _db.GetDb().Queryable<ProcessRecord>().InSingleAsync(id);


      


        /// <summary>  
        /// 根据工序名称查询工序  
        /// </summary>  
        /// <param name="name">工序名称</param>  
        /// <returns>工序对象，若未找到则返回 null</returns>  
        public async Task<ProcessRecord> GetProcessByName(string name)
         => await _db.GetDb().Queryable<ProcessRecord>().Where(x=>x.ProcessName == name).FirstAsync();

        /// <summary>  
        /// 根据序列号查询工序记录  
        /// </summary>  
        /// <param name="serialNo">序列号</param>  
        /// <returns>符合条件的工序记录列表</returns> 


        public async Task<List<ProcessRecord>> GetProcessBySerialNo(string serialNo)
            => await _db.GetDb().Queryable<ProcessRecord>()
                .Where(x => x.SerialNo == serialNo)
                .OrderBy(x => x.CreateTime, OrderByType.Desc)
                .ToListAsync();
  

        /// <summary>  
        /// 添加工序记录  
        /// </summary>  
        /// <param name="serialNo">序列号</param>  
        /// <param name="name">工序名称</param>  
        /// <param name="type">工序类型</param>  
        /// <returns>新记录的 ID</returns>  
        public async Task<int> AddProcess(string serialNo, string name, string type)
        {
            // Serial number, name and type come from the caller; Quality falls back to "OK" and
            // CreateTime is filled by the database on insert.
            var process = new ProcessRecord
            {
                SerialNo = serialNo,
                ProcessName = name,
                ProcessType = type,
                StartTime = DateTime.Now,
                EndTime = DateTime.Now
                // 其他字段使用默认值  
            };
            // Returns the new row's Id, which the update methods below take to find this row.
            return await _db.GetDb().Insertable(process).ExecuteReturnIdentityAsync();
        }
        // 添加工序记录  
        public async Task<int> AddProcess( string name, string type)
        {
            // Same as the three-argument overload, but SerialNo keeps its empty-string default
            // rather than NULL.
            var process = new ProcessRecord
            {
                ProcessName = name,
                ProcessType = type,
                StartTime = DateTime.Now,
                EndTime = DateTime.Now,
                // 其他字段使用默认值  
            };
            return await _db.GetDb().Insertable(process).ExecuteReturnIdentityAsync();
        }

        /// <summary>
        /// The returned Id is what StopProcess later needs to record when this step ended.
        /// </summary>
        public async Task<int> StartProcess(string name, string type, string modelType = "")
        {
            // EndTime is not set here, so it keeps its initializer value, the moment this object
            // was built, until StopProcess overwrites it.
            var process = new ProcessRecord
            {
                ProcessName = name,
                ProcessType = type,
                TargetModelType = modelType,
                StartTime = DateTime.Now
            };
            return await _db.GetDb().Insertable(process).ExecuteReturnIdentityAsync();
        }

        public async Task StopProcess(int processId)
        {
            // SetColumns writes only EndTime and leaves other columns unchanged; an Id with no
            // matching row updates nothing.
            await _db.GetDb().Updateable<ProcessRecord>().SetColumns(x => new ProcessRecord { EndTime = DateTime.Now }).Where(x => x.Id == processId).ExecuteCommandAsync();
        }

        public async Task UpdateProcess(int processId)
        {
            // Touches only UpdateTime, stamping the row with the current local time.
            await _db.GetDb().Updateable<ProcessRecord>().SetColumns(x => new ProcessRecord { UpdateTime = DateTime.Now }).Where(x => x.Id == processId).ExecuteCommandAsync();
        }

        public async Task UpdateProcessVin(int processId, string vin)
        {
            // Replaces SerialNo for one row; the vin argument is the value stored there.
            await _db.GetDb().Updateable<ProcessRecord>().SetColumns(x => new ProcessRecord
            {

                SerialNo = vin,

            }).Where(x => x.Id == processId).ExecuteCommandAsync();
        }

        /// <summary>
        /// 更新工序备注
        /// </summary>
        /// <param name="processId">工序Id</param>
        /// <param name="remark">新备注内容</param>
        /// <param name="append">是否追加到原有备注,默认为false(覆盖)</param>
        public async Task UpdateProcessRemark(int processId, string remark, bool append = false)
        {
            // Both choices end up in one UPDATE statement: with append the new text is joined
            // straight after the stored remark with no separator, so "A1" plus "B2" stores "A1B2";
            // otherwise the old remark is replaced.
            await _db.GetDb().Updateable<ProcessRecord>()
                .SetColumns(x => new ProcessRecord
                {
                    Remark = append ?
                        (x.Remark + remark) :  // 追加备注
                        remark                 // 覆盖备注
                })
                .Where(x => x.Id == processId)
                .ExecuteCommandAsync();
        }
    }
}
