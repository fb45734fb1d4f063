/*
 * Chases target using physics. Every half second the seeker is asked for a fresh path, and each
 * FixedUpdate pushes the rigidbody toward the current waypoint. Once within nextWayPointDistance
 * of it, the next waypoint is taken. The sprite is flipped to face the direction of the push.
 */
using UnityEngine;
using Pathfinding;

public class EnemyAI : MonoBehaviour
{
    public Transform target;
    public float speed;
    public float nextWayPointDistance;
    Path path;
    private int currentWayPoint;
    bool reachedEndOfPath;
    Seeker seeker;
    Rigidbody2D rb;
    Transform enemyFX;
    void Start()
    {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        enemyFX = transform;
        InvokeRepeating("UpdatePath", 0f, 0.5f);
    }
    void UpdatePath()//每0.5秒计算路径
    {
        // A new request is made only after the previous one has finished, so slow searches do not
        // pile up.
        if(seeker.IsDone())
        {
            seeker.StartPath(rb.position, target.position, OnPathComplete);
        }
    }
    void OnPathComplete(Path _path)
    {
        // A failed search keeps the previous path and its waypoint index.
        if(!_path.error)
        {
            path = _path;
            currentWayPoint = 0;
        }  
    }
    void FixedUpdate()
    {
        if(path == null)
        {
            return;
        }
        if(currentWayPoint >= path.vectorPath.Count)
        {
            reachedEndOfPath = true;
            return;
        }else
        {
            reachedEndOfPath = false;
        }
        Vector2 dirction = ((Vector2)path.vectorPath[currentWayPoint] - rb.position).normalized;
        // Inside FixedUpdate, Time.deltaTime is the fixed step; with speed 200 and a 0.02 s step,
        // the push is 4 units.
        Vector2 force = dirction * speed * Time.deltaTime;
        rb.AddForce(force);
        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWayPoint]);
        if(distance <= nextWayPointDistance)
        {
            currentWayPoint++;
        }
        // When the x part of the push is between -0.01 and 0.01, the last facing is kept.
        if(force.x >= 0.01f)
        {
            enemyFX.transform.localScale = new Vector3(0.1f, 1f * 0.1f, 1f * 0.1f);
        }
        else if(force.x <= -0.01f)
        {
            enemyFX.transform.localScale = new Vector3(-0.1f, 1f * 0.1f, 1f * 0.1f);
        }
    }
}
