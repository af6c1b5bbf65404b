using UnityEngine;

/// <summary>
/// Simply spawns and manages how many fire particles in a fire cloud.
/// </summary>
public class FireObstacleScript : ObstacleScript
{
    #region Member fields

    private ParticleSystem particleSystem;  // The particle system that creates the emitting fire cloud

    #endregion  // Member fields

    #region Lifetime methods

    private void Start()
    {
        // First grab the component managers
        particleSystem = GetComponentInChildren<ParticleSystem>();

        float absoluteMaxObstacleWidth = Singleton<ObstacleCreationScript>.Instance.absoluteMaxObstacleWidth;

        // Determine the particle spawn rate by the scale of the obstacle
        float thirdWidth = absoluteMaxObstacleWidth / 3;
        float halfWidth = absoluteMaxObstacleWidth / 2;

        // Rate is 70 particles per unit of width, rising to 100 above a third of the max width and
        // 170 above half. With a max of 6: width 1 gives 70, width 2.5 gives 250, width 4 gives
        // 680.
        float lossyXScale = transform.lossyScale.x;

        // base particle rate (should always have this many)
        float particleRate = lossyXScale * 70;

        // increases the particle rate
        if (lossyXScale > halfWidth)
        {
            particleRate += lossyXScale * 100;
        }
        else if (lossyXScale > thirdWidth)
        {
            particleRate += lossyXScale * 30;
        }

        particleSystem.Clear();

        var emitter = particleSystem.emission;
        emitter.rateOverTime = particleRate;

        // Pre-simulates a random 0.25–2 s so each cloud spawns already burning and out of step
        // with the others.
        particleSystem.Simulate(Random.Range(0.25f, 2f));
        particleSystem.Play();
    }

    #endregion  // Lifetime methods
}
