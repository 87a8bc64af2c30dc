using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CameraMotion : MonoBehaviour
{
    public static CameraMotion Instance;

    Tweener m_FOVTweener;

    void Awake()
    {
        Instance = this;
    }

    public void FOVLerp(float fov, float time)
    {
        if (m_FOVTweener != null)
        {
            m_FOVTweener.Kill();
        }

        Camera cam = GetComponent<Camera>();
        m_FOVTweener = DOTween.To(() => cam.fieldOfView, x => cam.fieldOfView = x, fov, time);
    }

    public void Shake()
    {
        StartCoroutine(_Shake(0.3f));
    }

    IEnumerator _Shake(float time)
    {
        Vector3 pos = transform.localPosition;
        while (time > 0)
        {
            transform.localPosition = pos + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0f);
            time -= Time.deltaTime;
            yield return null;
        }
        transform.localPosition = pos;
    }
}
