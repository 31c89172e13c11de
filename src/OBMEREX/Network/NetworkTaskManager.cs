using System.Collections.Generic;
using OBMEREX.Network.Task;

namespace OBMEREX.Network
{
  /// <summary>
  /// Runs the queued tasks one after another. Update must be called once a frame
  /// (OBMEREX_NetworkManager does it); it also drives HttpConnection.
  /// </summary>
  public static class NetworkTaskManager
  {
    private static List<TaskBase> mTasks = new List<TaskBase>();
    private static TaskBase mCurrent = null;
    // 失敗してRetryTaskを待っているタスク
    private static TaskBase mRetryTask = null;

    public static void AddTask(TaskBase task)
    {
      mTasks.Add(task);
    }

    /// <summary>
    /// Tasks waiting or running; a task kept for RetryTask is not counted.
    /// </summary>
    public static int GetTaskNum()
    {
      return mTasks.Count;
    }

    public static void AbortTask()
    {
      if (mCurrent != null)
        mCurrent.Abort();
    }

    public static void DeleteAllTask()
    {
      if (mCurrent != null)
        mCurrent.FinishConnection();
      mCurrent = null;
      mRetryTask = null;
      mTasks.Clear();
    }

    /// <summary>
    /// Puts the task that failed back at the head of the queue; it starts again with a fresh session id.
    /// </summary>
    public static void RetryTask()
    {
      if (mRetryTask == null)
        return;
      mRetryTask.SetRetryWait(false);
      mTasks.Insert(mCurrent != null ? 1 : 0, mRetryTask);
      mRetryTask = null;
    }

    public static void Update()
    {
      HttpConnection.Update();

      if (mCurrent == null)
      {
        if (mTasks.Count == 0)
          return;
        mCurrent = mTasks[0];
        if (!mCurrent.Start())
        {
          End(mCurrent, false);
          return;
        }
      }
      if (!mCurrent.IsConnectionDone())
        return;
      TaskBase task = mCurrent;
      mCurrent = null;
      mTasks.Remove(task);
      if (task.GetConnection() != null && task.GetConnection().IsError())
        task.OnConnectionError();
      End(task, task.Done());
    }

    private static void End(TaskBase task, bool done)
    {
      task.FinishConnection();
      mTasks.Remove(task);
      mCurrent = null;
      if (task.IsRetryWait())
      {
        mRetryTask = task;
        return;
      }
      if (done && !task.IsError())
        task.OnComplete();
      else
        task.OnError();
    }
  }
}
