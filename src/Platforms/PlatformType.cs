/*
 * The store platform a Platform runs on. NA until a subclass names its own.
 */
namespace Platforms {
    public enum PlatformType {
        NA,
        Steam
    }
}
