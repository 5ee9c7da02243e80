// Stands in for the MultiHaptic haptics plugin: there is no device, so each pulse is written to the console.
using System;

public static class MultiHaptic
{
    public static void HapticHeavy()
    {
        Console.WriteLine("[haptic] heavy");
    }

    public static void HapticLight()
    {
        Console.WriteLine("[haptic] light");
    }
}
