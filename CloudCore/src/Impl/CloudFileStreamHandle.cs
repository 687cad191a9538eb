using System;
using System.IO;
using CloudCore;
using CloudCore.SessionDB;
using CloudCore.Log;

namespace CloudCore.Impl
{
    /// <summary>
    /// 文件流上传下载处理类
    /// </summary>
    public class CloudFileStreamHandle : CloudUpDownloadTaskCancelInterface
    {
        // 流取消
        private bool _copyCancel;

        #region 属性：取消

        /// <summary>
        /// 流取消标志
        /// </summary>
        public bool CopyCancel
        {
            get
            {
                return this._copyCancel;
            }
        }

        /// <summary>
        /// 取消任务
        /// </summary>
        public void Cancel()
        {
            this._copyCancel = true;
        }

        #endregion

        /// <summary>
        /// 复制以文件流的方式从in到out
        /// </summary>
        /// <param name="taskIdV">任务ID</param>
        /// <param name="inV">源</param>
        /// <param name="outV">目的</param>
        /// <param name="cudiV">状态回调函数</param>
        /// <returns>是否成功</returns>
        public bool CopyStream(string taskIdV, Stream inV, Stream outV, CloudUpDownloadStatusInterface cudiV)
        {
            // The fifth argument is the total size used for progress, not a buffer size; progress
            // is worked out against the stream's length, or 1 MiB when it has none.
            return CopyStream(taskIdV, inV, outV, cudiV, inV.CanSeek ? inV.Length : 1024 * 1024);
        }

        /// <summary>
        /// 复制以流的方式从in到out
        /// </summary>
        /// <param name="taskIdV">任务ID</param>
        /// <param name="inV">源</param>
        /// <param name="outV">目的</param>
        /// <param name="cudiV">状态回调函数</param>
        /// <param name="countV">总大小（用于计算进度）</param>
        /// <returns>是否成功</returns>
        public bool CopyStream(string taskIdV, Stream inV, Stream outV, CloudUpDownloadStatusInterface cudiV, long countV)
        {
            try
            {
                // Copies in 1 KiB chunks. Example: with countV = 4096, each chunk moves progress
                // by 25%.
                byte[] bytes = new byte[1024];
                int count;
                // Kept as double so the percentage is not cut to zero by integer division. If
                // countV is 0 the result is infinite and the (int) cast gives an undefined value.
                double completeCount = 0;
                double allCount = countV;

                while ((count = inV.Read(bytes, 0, bytes.Length)) != 0)
                {
                    // The cancel check runs after a read, so one chunk is read but not written.
                    // Returns true on cancel, so callers must check CopyCancel.
                    if (this._copyCancel)
                    {
                        break;
                    }

                    outV.Write(bytes, 0, count);

                    completeCount += count;
                    Console.WriteLine("[当前进度：][" + (int)(completeCount / allCount * 100) + "]");
                    if (cudiV != null)
                    {
                        // Progress can go above 100 when the stream is longer than countV.
                        cudiV.ProgressChanged((int)(completeCount / allCount * 100), taskIdV);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Both streams are closed only on failure; on success or cancel the caller still
                // owns them.
                try
                {
                    inV.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                try
                {
                    outV.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                Console.WriteLine(e.Message);
                CloudException ce = CloudException.GetParseException(e);
                if (cudiV != null)
                {
                    cudiV.Error(ce, taskIdV);
                }

                // The error is reported to the callback and also rethrown, so callers get it both
                // ways.
                throw ce;
            }
        }
    }
}
