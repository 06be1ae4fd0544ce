/*
 * Sorts the running device once at startup by an exact model-name match against two configured
 * lists, and sets flags that other code can read. The object is kept across scene loads.
 */
using UnityEngine;
public class DeviceIDManager : MonoSingleton<DeviceIDManager>
{
    public bool OnTouchDevice = false;

    private DeviceType device;
    public bool lowEndDevice = false;
    public bool midEndDevice = false;
    public bool toaster = false;

    public string[] toasterDevices;
    public string[] lowEndDevices;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        DetectDevice();
    }

    private void DetectDevice()
    {
        // Set on every device, with no check.
        OnTouchDevice = true;

        // A model that is in neither list keeps the flags' existing values.
        if (toasterDevices.Length > 0)
        {
            for (int i = 0; i < toasterDevices.Length; i++)
            {
                if (SystemInfo.deviceModel == toasterDevices[i])
                {
                    lowEndDevice = false;
                    midEndDevice = false;
                    toaster = true;
                    break;
                }
            }
        }

        // This list is checked second, so a model that appears in both lists ends up low-end with
        // toaster cleared.
        if (lowEndDevices.Length > 0)
        {
            for (int i = 0; i < lowEndDevices.Length; i++)
            {
                if (SystemInfo.deviceModel == lowEndDevices[i])
                {
                    toaster = false;
                    lowEndDevice = true;
                    midEndDevice = false;
                    break;
                }
            }
        }
    }
}
