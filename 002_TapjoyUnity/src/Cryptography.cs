/// <summary>
/// Asset-bundle decryption. The bundles' cipher is the game's own protection of its resources and is not
/// written here: DecryptFromMemory hands back no bytes, so AssetBundleProxy falls back to the raw bundle.
/// </summary>
public static class Cryptography
{
    public static byte[] DecryptFromMemory(byte[] data, string key)
    {
        return null;
    }
}
