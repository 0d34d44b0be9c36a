namespace Beam.Utility
{
    // Which input device the player uses: true for a gamepad, false for mouse and keyboard.
    public static class Controller
    {
        public static bool IsController;
    }
}
