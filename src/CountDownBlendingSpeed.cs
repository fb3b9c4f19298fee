/*
 * Turns the time between successive CheckBlendingSpeed calls into a speed. The first threshold in
 * _intervals that the gap fits under selects the matching entry in _speeds.
 */
using System.Collections.Generic;
using UnityEngine;


public class CountDownBlendingSpeed : MonoBehaviour {

    public List<float> _speeds;
    public List<float> _intervals;

    private float _checkTime;
    private float _lastCheckTime;

    private void Awake()
    {
        _checkTime = Time.timeSinceLevelLoad;
        _lastCheckTime = _checkTime;
    }

    public float CheckBlendingSpeed()
    {
        // With mismatched list lengths, it returns 1.0 and does not advance _lastCheckTime.
        if (_intervals.Count != _speeds.Count) return 1.0f;

        _checkTime = Time.timeSinceLevelLoad;

        float interval = _checkTime - _lastCheckTime;

        for (int i = 0; i < _intervals.Count; i++)
        {
            if (interval <= _intervals[i]) {
                _lastCheckTime = _checkTime;
                return _speeds[i];
            }
        }

        _lastCheckTime = _checkTime;
        return _speeds[_intervals.Count - 1];
    }

}
