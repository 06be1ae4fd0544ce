/*
 * Extends DeviceIDManager with empty Start and Update hooks and three private fields.
 */
using UnityEngine;

public class PerformanceManager : DeviceIDManager
{
    private Camera mainCamera;
    private GameObject turnOff;
    private GameObject turnOn;

    void Start() { }

    void Update() { }
}
