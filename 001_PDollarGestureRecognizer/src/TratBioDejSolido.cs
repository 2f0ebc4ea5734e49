using System.Linq;
using UnityEngine;

/// <summary>
/// Solid waste crossing one lane of the board. Meeting a plant that stands on a tank of its row
/// costs health and ends it; past the far side it ends without damage. Either way it frees its
/// lane once and goes back to the pool.
/// </summary>
public class TratBioDejSolido : LocalMonoBehaviour
{
    public int lane { get; private set; }
    public bool inverted { get; private set; }

    private G6TratamentoBiologicoController _controller;
    private float _speed;
    private float _farSide;
    private TratBioObjectHolder[] _row;

    public void Init(G6TratamentoBiologicoController controller, float speed)
    {
        _controller = controller;
        _speed = speed;
    }

    /// <summary>
    /// Starts at the lane's start, in the area's space: the right side when inverted, moving left.
    /// </summary>
    public void Set(int lane, Vector3 position, bool inverted)
    {
        this.lane = lane;
        this.inverted = inverted;
        _farSide = Mathf.Abs(position.x);
        // The lane runs along the row of tanks at its depth.
        _row = _controller._divHolders.Where(x => Mathf.Abs(x.transform.localPosition.z - position.z) < 0.01f).ToArray();
        transform.localPosition = position;
        gameObject.SetActive(true);
    }

    void Update()
    {
        float direction = inverted ? -1f : 1f;
        transform.localPosition += Vector3.right * direction * _speed * TimeController.deltaTime;

        foreach (TratBioObjectHolder holder in _row)
        {
            float reach = (holder.transform.localScale.x + transform.localScale.x) * 0.5f;
            if (holder.hasPlant && Mathf.Abs(holder.transform.localPosition.x - transform.localPosition.x) < reach)
            {
                _controller.CollisionOccurred();
                End();
                return;
            }
        }

        if (transform.localPosition.x * direction >= _farSide)
        {
            End();
        }
    }

    private void End()
    {
        gameObject.SetActive(false);
        _controller.SolidDestroyed(lane);
    }
}
