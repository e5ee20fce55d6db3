/*
 * Packs a horizontal world position into two shorts and unpacks it. X and z are encoded; y is
 * dropped and decodes as 0. The 1000-unit span from -500 to 500 is divided into 65536 steps.
 */
using UnityEngine;
using System;
using BridaFen;

public class NetworkStreamUtils {
    private static readonly double totalWorldDistance = 1000;
    private static readonly double maxValue = Math.Pow(2, 16);
    /// <summary>
    /// Each step is 1000 / 65536, about 0.01526 world units.
    /// </summary>
    private static readonly double atomicWorldUnit = totalWorldDistance / maxValue;

    private static short EncodeWorldCoord(float value) {
        Assert.True(value > -(totalWorldDistance / 2) && value < (totalWorldDistance / 2), string.Format("Can't encode position {0}: range is ({1}, {2})", value, -(totalWorldDistance / 2), (totalWorldDistance / 2)));
        // The cast truncates toward zero, so 10.0 becomes 655.36 and then 655, which decodes to
        // about 9.9945.
        return (short)(value / atomicWorldUnit);
    }

    private static float DecodeWorldCoord(short value) {
        // The open range excludes -32768, the one short value outside it.
        Assert.True(value > -(maxValue / 2) && value < (maxValue / 2), string.Format("Can't decode position {0}: range is ({1}, {2})", value, -(maxValue / 2), (maxValue / 2)));
        return (float)(value * atomicWorldUnit);
    }

    public struct EncodedNetworkStreamPosition {
        public short x;
        public short y;
    }

    public static EncodedNetworkStreamPosition EncodeWorldPosition(Vector3 position) {
        return new EncodedNetworkStreamPosition {
            x = EncodeWorldCoord(position.x),
            y = EncodeWorldCoord(position.z)
        };
    }

    public static Vector3 DecodeWorldPosition(short x, short y) {
        Vector3 position = new Vector3(DecodeWorldCoord(x), 0, DecodeWorldCoord(y));
        return position;
    }
}
