using UnityEngine;

/// <summary>
/// A unit's visuals: body, weapon and hand sprites, its main colour, which way it faces, and its
/// attack animation.
/// </summary>
public class GraphicsContainer : MonoBehaviour
{
    public SpriteRenderer BodySpriteRenderer;
    public SpriteRenderer WeaponSpriteRenderer;
    public SpriteRenderer handSpriteRenderer;
    public Color MainColor = Color.white;
    [SerializeField] private Transform weaponPivot;

    private Transform lockedTarget;
    private float lockedUntil;

    public bool Attacking { get; private set; }

    /// <summary>
    /// Faces the point; aimWeapon also turns the weapon toward it. Ignored while locked on a target.
    /// </summary>
    public void LookAt(Vector3 point, bool aimWeapon = true)
    {
        if (lockedTarget && Time.time < lockedUntil) return;
        Face(point, aimWeapon);
    }

    /// <summary>
    /// Faces the target and keeps facing it for the given seconds.
    /// </summary>
    public void LookAt(Transform target, float duration)
    {
        lockedTarget = target;
        lockedUntil = Time.time + duration;
        Face(target.position, true);
    }

    private void Face(Vector3 point, bool aimWeapon)
    {
        var direction = point - transform.position;
        if (Mathf.Abs(direction.x) > 0.001f)
        {
            var scale = transform.localScale;
            scale.x = Mathf.Abs(scale.x) * Mathf.Sign(direction.x);
            transform.localScale = scale;
        }
        if (aimWeapon && weaponPivot && direction.sqrMagnitude > 0)
            weaponPivot.right = new Vector3(Mathf.Abs(direction.x), direction.y, 0);
    }

    private void Update()
    {
        if (lockedTarget && Time.time < lockedUntil) Face(lockedTarget.position, true);
    }

    public void StartAttack() => Attacking = true;

    public void StopAttack() => Attacking = false;

    /// <summary>
    /// A quick swing of the weapon.
    /// </summary>
    public void AttackAnimation()
    {
        if (!weaponPivot) return;
        weaponPivot.localScale = Vector3.one * 1.2f;
        StartCoroutine(WickedExtensions.Wait1Frame(() => weaponPivot.localScale = Vector3.one, 5));
    }
}
