/*
 * Moves an effect along a path with the TweenPosition and TweenRotation components on the same
 * object, and passes the end of the tween to OnTweenEnd subscribers. PlayTween resets both tweens
 * and plays them forward after a delay. PlayAcceptScale shrinks all child particle sizes, then a
 * coroutine grows them while the stored delay is still running and shrinks them afterwards.
 * OnDisable puts the original sizes back and ends the scaling, so the next PlayAcceptScale can
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleSPI_FX : MonoBehaviour
{
    private TweenPosition _tweenPos = null;

    [SerializeField] private float _duration = 0.3f;

    private TweenRotation _tweenRotation = null;

    private float _startDelayTime = 0;
    private float _intervalTime = 0;
    private float _tempCountTime = 0;

    private bool bAcceptScale = false;

    private float _currentSizeRate = 1.0f;

    /// <summary>
    /// Original startSize values, stored by index in GetComponentsInChildren order. The resize and
    /// restore loops assume the same child particle systems are found each time.
    /// </summary>
    private List<float> _defaultParticleSize = new List<float>();

    [SerializeField] private float _maxParticleSize = 1.2f;
    [SerializeField] private float _minParticleSize = 0.4f;

    public event System.Action<BattleSPI_FX> OnTweenEnd;

    void Awake()
    {

        if (_tweenPos == null)
        {
            _tweenPos = GetComponent<TweenPosition>();
        }

        if(_tweenRotation == null)
        {
            _tweenRotation = GetComponent<TweenRotation>();
        }

        // Copies the serialized duration into both tweens found above.
        Duration = _duration;
    }

    public void PlayTween(Vector3 from, Vector3 to, float startDelay)
    {
        _startDelayTime = startDelay;        

        if(_tweenRotation != null)
        { 
            // Rotation is reset so each play starts from the same angle.
            transform.rotation = Quaternion.identity;

            _tweenRotation.delay = _startDelayTime;
            _tweenRotation.ResetToBeginning();
            _tweenRotation.PlayForward();
        }  

        if (_tweenPos != null)
        {
            // The object is placed at the start point right away, so it waits there during the
            // delay.
            transform.position = from;

            _tweenPos.delay = _startDelayTime;
            _tweenPos.from = from;
            _tweenPos.to = to;
            _tweenPos.ResetToBeginning();
            _tweenPos.PlayForward();           
        }
    }

    public void TweenEnd()
    {
        if (OnTweenEnd != null)
        {
            OnTweenEnd(this);
        }
    }

    public float Duration
    {
        get { return _duration; }
        set 
        {
            _duration = value;
            if (_tweenPos != null)
            {
                _tweenPos.duration = _duration;
            }
            if(_tweenRotation != null)
            {
                _tweenRotation.duration = _duration;
            }
        }
    }

    public void PlayAcceptScale(float intervalTime)
    {
        // A second call is ignored until OnDisable clears this flag.
        if(bAcceptScale)
        {
            return;
        }

        bAcceptScale = true;
        _intervalTime = intervalTime;
    
        // Particles start at 20% of their original size; the min/max clamp only applies from the
        // first coroutine tick onwards.
        _currentSizeRate = 0.2f;

        _defaultParticleSize.Clear();
        ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            _defaultParticleSize.Add(particleSystems[i].startSize);
            particleSystems[i].startSize *= _currentSizeRate;
        }
      
        gameObject.SetActive(true);

        StopCoroutine("ScaleParticleSizeByTime");        
        StartCoroutine(ScaleParticleSizeByTime());
    }

    IEnumerator ScaleParticleSizeByTime()
    {
        // The loop keeps ticking until OnDisable sets the interval to 0. An interval of 0 or less
        // gives no ticks.
        while (_intervalTime > 0.0f)
        {
            yield return new WaitForSeconds(_intervalTime);

            // Example with delay 1.0, interval 0.25 and rate 0.2: the rate rises to 0.5, 0.8 and
            // 1.1 while the delay left is 0.75, 0.5 and 0.25. When the delay reaches 0 it falls to
            // 0.8, then 0.5, then 0.2, which the clamp raises to 0.4, and it stays there.
            _startDelayTime -= _intervalTime;
            bool resize = false;
            if(_startDelayTime > 0.0f)
            {           
                resize = true;
                _currentSizeRate += 0.3f;
            }
            else
            {
                _currentSizeRate -= 0.3f;
            }

            _currentSizeRate = Mathf.Clamp(_currentSizeRate, _minParticleSize, _maxParticleSize);

            ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particleSystems.Length; ++i)
            {
                particleSystems[i].startSize = _defaultParticleSize[i] * _currentSizeRate;               
            }
        }
    }

    void OnDisable()
    {
        if(bAcceptScale == true)
        {
            bAcceptScale = false;

            _startDelayTime = 0.0f;
            _intervalTime = 0.0f;
            _tempCountTime = 0.0f;
    
            if(_defaultParticleSize.Count > 0)
            {
                ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>(true);
                for (int i = 0; i < particleSystems.Length; ++i)
                {                    
                    // Puts back the sizes saved by PlayAcceptScale; the list is cleared so the
                    // next run saves fresh values.
                    particleSystems[i].startSize = _defaultParticleSize[i];              
                }
                _defaultParticleSize.Clear();
            }

            StopCoroutine("ScaleParticleSizeByTime");
        }
    }
}
