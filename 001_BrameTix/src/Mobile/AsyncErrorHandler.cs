/*
 * Static exception hook whose body ignores the exception passed in.
 */
using System;

namespace BrameTix.Mobile
{
    public static class AsyncErrorHandler
    {
        public static void HandleException(Exception exception)
        {
        }
    }
}
