/*
 * Exposes a static HandleException hook that accepts an exception and, as written, does nothing
 * with it.
 */
using System;
using Serilog;
using BrameTix.Mobile.Helpers;

namespace BrameTix.Mobile
{
    public static class AsyncErrorHandler
    {
        public static void HandleException(Exception exception)
        {
        }
    }
}
