using System.Collections.Generic;

public class NetEncoder
{
    private byte[][] keys;
    private byte send_kk;

    public NetEncoder()
    {
        keys = new byte[5][];

        keys[0] = v0;
        keys[1] = v1;
        keys[2] = v2;
        keys[3] = v3;
        keys[4] = v4;
    }

    // Key tables of 1024 bytes each; the real key material is supplied separately.
    private static byte[] v0 = new byte[1024];

    private static byte[] v1 = new byte[1024];

    private static byte[] v2 = new byte[1024];

    private static byte[] v3 = new byte[1024];

    private static byte[] v4 = new byte[1024];

    /// <summary>
    /// Adds the checksum from the last encode to a key byte chosen by length; len 10 reads table 1,
    /// index 355. The int sum may exceed 255.
    /// </summary>
    public int genSign(int len)
    {
        byte v = keys[(len + 66) % 5][(len + 345) % 1024];

        return v + send_kk;
    }

    public byte[] encode(byte[] byteArray)
    {
        int l1 = byteArray.Length;
        byte[] arr1 = new byte[l1];

        byteArray.CopyTo(arr1, 0);
        // Reset per call; genSign depends on encode having run first.
        send_kk = 0;

        int i;
        // One length-chosen byte masks every byte; length 1030 uses table 0, index 6.
        int v = keys[l1 % 5][l1 % 1024] ^ 187;

        for (i = 0; i < l1; i++)
        {
            // XOR of plaintext bytes, taken before masking.
            send_kk = (byte)(arr1[i] ^ send_kk);
            arr1[i] = (byte)(arr1[i] ^ v);
        }

        // The caller's array is overwritten in place.
        arr1.CopyTo(byteArray, 0);
        arr1 = null;

        return byteArray;
    }
}
