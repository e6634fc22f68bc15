/*
 * Message-only exception type that adds nothing beyond the base Exception.
 */
using System;

namespace Platforms {
    public class InitializationException : Exception {
        public InitializationException(string message) : base(message) {}
    }
}
