// Stand-in for the console SDK's Java class tv.dravora.console.api.DravoraController (its Java side): no console
// controller is attached, so there is none for any player.
using Java.Interop;

namespace DravoraJavaSide
{
    [JavaClass("tv/dravora/console/api/DravoraController")]
    public class DravoraController
    {
        [JavaMember("getControllerByPlayer", "(I)Ltv/dravora/console/api/DravoraController;")]
        public static DravoraController getControllerByPlayer(int playerNum)
        {
            return null;
        }

        [JavaMember("getButton", "(I)Z")]
        public bool getButton(int button)
        {
            return false;
        }

        [JavaMember("getAxisValue", "(I)F")]
        public float getAxisValue(int axis)
        {
            return 0f;
        }
    }
}
