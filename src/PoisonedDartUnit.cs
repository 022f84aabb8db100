/*
 * Runs an endless firing loop that drives the animator and spawns a bullet once per cycle. Each
 * cycle lasts 1.2 seconds plus _cooldown, e.g. 3.2 s with a cooldown of 2.
 */
using System.Collections;
using UnityEngine;

public class PoisonedDartUnit : Unit
{
    [SerializeField] private Animator _fireAnimation;
    [SerializeField] private Bullet _bullet;
    [SerializeField] private Transform _firePoint;
    [SerializeField] private float _bulletSpeed;
    [SerializeField] private float _cooldown;

    private Collider2D _dartUnitCollider;

    private void Awake()
    {
        StartCoroutine(Co_Cooldown());

        // Fetched after the coroutine starts, but the first shot waits at least one second, so the
        // collider is set by then.
        _dartUnitCollider = GetComponent<Collider2D>();
    }

    private IEnumerator Co_Cooldown()
    {
        while (true)
        {
            _fireAnimation.SetBool("GetReady", true);

            yield return new WaitForSeconds(1);

            _fireAnimation.SetBool("GetReady", false);

            yield return new WaitForSeconds(_cooldown);

            _fireAnimation.SetBool("Shoot", true);
            InstantiateBullet();

            yield return new WaitForSeconds(0.2f);

            _fireAnimation.SetBool("Shoot", false);
        }
    }

    private void InstantiateBullet()
    {
        Bullet bullet = Instantiate(_bullet, _firePoint.position, Quaternion.Euler(-transform.forward));

        // Keeps the new bullet from colliding with the dart unit that fired it.
        Physics2D.IgnoreCollision(bullet.GetComponent<Collider2D>(), _dartUnitCollider);

        // Rotating up by 90° about Z turns (0,1,0) into (-1,0,0), so the bullet flies along the
        // unit's local left.
        bullet.Init(Quaternion.Euler(0, 0, 90) * transform.up, _bulletSpeed);
    }
}
