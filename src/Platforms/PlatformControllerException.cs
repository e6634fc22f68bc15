/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace Platforms {
    public class PlatformControllerException : Exception {
        public PlatformControllerException(string message) : base(message) {}
    }
}
