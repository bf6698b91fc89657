/*
 * Runs a function on the phone's main thread by posting it and blocking the test thread on an
 * event until it has finished. The function's result is then returned, or its exception is
 * rethrown on the test thread with its original stack trace. If there is no answer within thirty
 * seconds, a TimeoutException is raised.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android;

namespace BrameTix.Tests
{
    /// <summary>
    /// Runs test code on the phone's main thread, where the app's pages live.
    /// </summary>
    public static class Host
    {
        public static T OnMain<T>(Func<T> func)
        {
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Phone.Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                Assert(done.Wait(30000), "the main thread did not answer");
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }

            return result;
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition) throw new TimeoutException(message);
        }
    }
}
