/*
 * Base for a polling worker: DoWork runs InitProgram once, calls MainProgram every work_interval
 * milliseconds until RequestStop sets stop to 1, then calls FinishingProgram.
 */
using System.Threading;
using Foundation.Base;

namespace Foundation.Utility
{
    class ThreadProgram : BaseObject
    {
        protected int stop;
        protected int work_interval;

        public ThreadProgram(int work_interval) {
            // A non-positive interval becomes 1 ms.
            if( work_interval <= 0)
                work_interval = 1;

            this.work_interval = work_interval;
            this.stop = 0;
        }

        public void DoWork()
        {
            // A non-zero InitProgram result skips both the loop and FinishingProgram.
            if (InitProgram() != 0)
                return;

            // Resetting stop here discards a RequestStop made before DoWork started.
            stop = 0;
            while (stop != 1)
            {
                MainProgram();
                Thread.Sleep(work_interval);
            }

            FinishingProgram();
        }

        protected virtual void MainProgram() { }
        protected virtual int InitProgram() { return 0; }
        protected virtual void FinishingProgram() { }

        // for second process and thread
        public void RequestStop()
        {
            stop = 1;
        }
    }
}
