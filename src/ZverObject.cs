/*
 * Shows a creature that hops in place at a random spawn point when Init gets true, or hides its
 * container when false; SetClicked stops the hopping, plays particles, scales the object to 1.2
 * and then to 0 with DOTween, and deactivates it.
 */
using UnityEngine;
using DG.Tweening;

public class ZverObject : ObjectFindObject
{
    public ParticleSystem particle;
    bool _used;
    public Transform container;
    public Transform[] spawnPoints;

    Transform _transform;

    private void Awake()
    {
        _transform = gameObject.transform;
    }


    public override void Init(bool used)
    {
        _used = used;

        if (_used)
        {
            // Integer Random.Range excludes its upper bound, so any valid spawn point index can be
            // picked.
            int point = UnityEngine.Random.Range(0, spawnPoints.Length);
            container.position = spawnPoints[point].position;
            SimulateLiving();
        }
        else
        {
            container.gameObject.SetActive(false);
        }
    }

    void SimulateLiving()
    {
        if (_used)
        {
            // Each cycle waits 0.1–3 s, jumps 2 units high in place over 1 s, waits again, then
            // restarts itself from OnComplete; clearing _used ends the loop.
            Sequence easeSequence = DOTween.Sequence();

            easeSequence.AppendInterval(UnityEngine.Random.Range(0.1f, 3f));
            easeSequence.Append(container.DOJump(container.position, 2f, 1, 1f));
            easeSequence.AppendInterval(UnityEngine.Random.Range(0.1f, 3f));
            easeSequence.OnComplete(() => {
                SimulateLiving();
                });
        }


    }



    public void OnClick()
    {
    }

    public override void SetClicked()
    {
        _used = false;
        DOTween.Kill(container);
        Sequence easeSequence = DOTween.Sequence();

        easeSequence.Append(transform.DOScale(1.2f, 0.25f));
        easeSequence.Append(transform.DOScale(0f, 0.7f));
        easeSequence.OnComplete(() => {
            SetDead();
        });

        particle.Play();
        button.enabled = false;
    }



    void SetDead()
    {
        gameObject.SetActive(false);
    }
}
