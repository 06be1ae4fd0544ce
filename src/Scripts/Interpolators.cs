/*
 * Wraps Unity's SmoothDamp functions for floats, angles and vectors. Each wrapper keeps its
 * current value and velocity between calls. Each stepping read moves the value one frame toward
 * targetValue using Time.deltaTime. cachedValue returns the last result without stepping, so the
 * stepping member should be read only once per frame.
 */
using UnityEngine;

/// <summary>
/// Smooth dampered interpolator base.  
/// </summary>
public class SDInterpolatorBase {
    public float smoothTime;
}

public class FloatSDInterpolator : SDInterpolatorBase {
    public float targetValue;

    float _value;
    float velocity;

    public FloatSDInterpolator(){
    }
    
    public FloatSDInterpolator(float smoothTime){
        this.smoothTime = smoothTime;
    }
    
    public FloatSDInterpolator(float targetValue, float smoothTime){
        this.targetValue = targetValue;
        this.smoothTime = smoothTime;
    }
    
    //setter y getter de los valores almacenados
    public float value {
        get {
            return _value;
        }
        set{
            _value = value;
        }
    }
    
    //getter calculando los valores actuales
    public float updateValue{
        get{
            // This getter mutates state, so reading it twice in one frame advances the value
            // twice.
            _value = Mathf.SmoothDamp(_value, targetValue, ref velocity, smoothTime);

            return _value;
        }
    }

    //getter solo de los valores almacenados
    public float cachedValue{
        get{
            return _value;
        }
    }
    
    public void SetTargetVale(float targetValue, float smoothTime)
    {
        this.targetValue = targetValue;
        this.smoothTime = smoothTime;
    }
}

public class AngleSDInterpolator : SDInterpolatorBase
{
    public float targetValue;

    float _value;
    float velocity;
    

    /// <summary>
    /// Unlike FloatSDInterpolator.value, reading this property steps the interpolation.
    /// </summary>
    public float value 
    {
        get{
            // SmoothDampAngle takes the shortest way around 360 degrees, so going from 350 to 10
            // passes through 0 instead of sweeping back by 340.
            _value = Mathf.SmoothDampAngle(_value, targetValue, ref velocity, smoothTime);

            return _value;
        }

    }

    public float cachedValue
    {
        get
        {
            return _value;
        }
    }

    public void UpdateValue()
    {
        _value = Mathf.SmoothDampAngle(_value, targetValue, ref velocity, smoothTime);     
    }


    public void SetTargetVale(float targetValue, float smoothTime)
    {
        this.targetValue = targetValue;
        this.smoothTime = smoothTime;
    }
}

public class Vector3SDInterpolator : SDInterpolatorBase {
    public Vector3 targetValue;
    
    Vector3 _value;
    Vector3 velocity;
    
    public Vector3SDInterpolator(){
    }
    
    public Vector3SDInterpolator(float smoothTime){
        this.smoothTime = smoothTime;
    }
    
    public Vector3 value {
        get {
            _value = Vector3.SmoothDamp(_value, targetValue, ref velocity, smoothTime);
            
            return _value;
        }
    }

    public Vector3 cachedValue{
        get{
            return _value;
        }
    }
    
    /// <summary>
    /// This sets the starting point as well as the target, and keeps the velocity already
    /// accumulated.
    /// </summary>
    public void SetTargetVale(Vector3 currentValue, Vector3 targetValue, float smoothTime){
        _value = currentValue;
        this.targetValue = targetValue;
        this.smoothTime = smoothTime;

        // A zero smooth time jumps straight to the target, so cachedValue returns it immediately.
        if(this.smoothTime == 0)
        {
            _value = targetValue;
        }
        
    }
}
