/*
 * Picks the Platform for a player build that is not forced to the dev platform.
 */
namespace Platforms {
    public static class Helper {
        public static Platform GetPlatform() {
            return new PlatformSteam();
        }
    }
}
