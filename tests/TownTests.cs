/*
 * Runs the town scene in play to check followers, traffic and lights, hazards, kills and combos,
 * energy and invincibility pickups, and pond sound. Most tests call Play, pin the runner in place
 * with Park, spawn pooled followers or cars through TrashMan, move time on with Wait or Frames,
 * and then check positions, component state and the event text that Do returns. Tests share the
 * scene's Runner and Game statics, so each one sets the speed, position and killability it needs
 * before it waits. Wait turns seconds into frames at sixty a second and truncates, so Wait(0.5f)
 * steps 30 frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Followers, traffic, hazards, kills and combos, pickups and ambient sound, in play on the
/// example's scene.
/// </summary>
public class TownTests : SceneTest
{
    /// <summary>
    /// FindObjectsOfType returns only active objects, so despawned pool instances are left out of
    /// every count.
    /// </summary>
    static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

    /// <summary>
    /// Going through TrashMan means a call can hand back a despawned instance instead of a new one,
    /// which the reuse checks depend on.
    /// </summary>
    static GameObject Spawn(GameObject prefab, Vector3 position) { return TrashMan.spawn(prefab, position, Quaternion.identity); }

    static Car SpawnCar(Vector3 position, Car.Direction direction)
    {
        var car = Spawn(Game.carSpawner.prefab, position).GetComponent<Car>();
        // The direction is set before Reset, so Reset works from the chosen direction and not from
        // whatever a pooled car last held.
        car.direction = direction;
        car.Reset();
        return car;
    }

    static void Wait(float seconds) { Frames((int)(seconds * 60)); }

    // Holds the runner still at a spot, out of harm's way unless the test means harm.
    static void Park(Vector3 position, bool invincible = true)
    {
        // With zero speed the runner stays where it is put; invincible by default, so only tests
        // that pass false can die.
        Runner.normalSpeed = 0;
        Runner.Position = position;
        Runner.IsInvincible = invincible;
    }

    [Fact]
    public void FollowersSpawnAheadFollowOnSightAndCatchTheRunner()
    {
        Play(true);
        var followers = All<Follower>();
        Assert.Equal(3, followers.Length);
        var outfits = Game.followerSpawner.prefab.GetComponent<FollowerSprite>().colorses.Select(c => c.body).ToList();
        foreach (var follower in followers)
        {
            // Each starting follower is 17 to 25 units from the runner.
            Assert.InRange((follower.Position - Runner.Position).magnitude, 17, 25);
            Assert.Contains(follower.GetComponent<FollowerSprite>().body.color, outfits);
        }
        var line = "";
        // Collects event text in steps of 0.1 s, at most 100 steps (10 s), and stops once the
        // runner is dead.
        for (var i = 0; i < 100 && !Runner.isDead; i++) line += Do("wait 0.1");
        Assert.Contains("PlayerDeathByFollowerThud", line);
        // A follower that tackled has a kinematic body; keeping the list lets the reuse check
        // below compare identity.
        var tacklers = All<Follower>().Where(f => f.Cached<Rigidbody2D>().isKinematic).ToList();
        Assert.NotEmpty(tacklers);

        // A tackler comes back from the pool moving freely, and tackles again.
        Wait(2.1f);
        // Spawning one unit beside the runner gets a pooled tackler back; it returns non-kinematic
        // and tackles again within one frame.
        var reused = Spawn(Game.followerSpawner.prefab, Runner.Position + new Vector3(1, 0, 0)).GetComponent<Follower>();
        Assert.Contains(reused, tacklers);
        Assert.False(reused.Cached<Rigidbody2D>().isKinematic);
        Frames(1);
        Assert.True(reused.Cached<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void CarsSpawnInLanesOutOfSightDrivingTowardTheRunner()
    {
        Play(true);
        var cars = All<Car>();
        Assert.Equal(2, cars.Length);
        foreach (var car in cars)
        {
            // Each car starts 20 to 40 units from the runner, inside a spawn zone of its own
            // direction.
            Assert.InRange((car.Position - Runner.Position).magnitude, 20, 40);
            Assert.Contains(All<CarSpawnZone>(), lane => lane.direction == car.direction && lane.Contains(car.Position));
            Assert.Contains(car.GetComponent<CarSprite>().tintSprite.color, Game.carSpawner.prefab.GetComponent<CarSprite>().colors);
            // The top sprite is named after the direction, e.g. North gives "NorthTop".
            Assert.Equal(car.direction + "Top", car.GetComponent<CarSprite>().topSprite.sprite.name);
        }
        Wait(0.1f);
        foreach (var car in cars)
            Assert.True(Vector2.Dot(car.Cached<Rigidbody2D>().velocity.normalized, Runner.Position - car.Position) > -1);
    }

    [Fact]
    public void LightsCycleGreenThenYellowForEachDirection()
    {
        var light = Object.FindObjectsOfType<TrafficIntersection>()[0];
        var seen = new System.Collections.Generic.List<TrafficIntersection.State>();
        // Over 720 frames (12 s), only changes of state are recorded, so seen holds each phase
        // once per visit.
        for (var i = 0; i < 60 * 12; i++)
        {
            Frames(1);
            if (seen.Count == 0 || seen.Last() != light.state) seen.Add(light.state);
        }
        var order = new[] { "NorthGreen", "NorthYellow", "SouthGreen", "SouthYellow", "EastGreen", "EastYellow", "WestGreen", "WestYellow" };
        // The cycle may begin anywhere: a first SouthGreen gives start 2, so seen[1] must be
        // SouthYellow, and after WestYellow the index wraps modulo 8 to NorthGreen.
        var start = System.Array.IndexOf(order, seen[0].ToString());
        for (var i = 0; i < seen.Count; i++) Assert.Equal(order[(start + i) % 8], seen[i].ToString());
        // Nine or more entries mean the eight-phase cycle wrapped at least once.
        Assert.True(seen.Count >= 9);
    }

    [Fact]
    public void CarStopsAtRedIdlesThenTurnsOntoTheLaneItPicks()
    {
        Play();
        Park(new Vector3(36, 14, 0));
        var light = All<TrafficIntersection>()[0];
        light.north = false;
        // With east green, a northbound car spawned south of the intersection faces a red light.
        light.state = TrafficIntersection.State.EastGreen;
        var car = SpawnCar(new Vector3(32, 8, 0), Car.Direction.North);
        Wait(1);
        Assert.True(car.IsStopped);
        // While stopped, the first AudioSource holds the idle clip and the second is playing.
        Assert.Equal("CarIdle", car.GetComponents<AudioSource>()[0].clip.name);
        Assert.True(car.GetComponents<AudioSource>()[1].isPlaying);
        Wait(10);
        Assert.True(car.direction == Car.Direction.East || car.direction == Car.Direction.West);
        // After the turn the car sits in the lane for its new direction, y 18 for east or 22 for
        // west, compared at zero decimal places.
        Assert.Equal(car.direction == Car.Direction.East ? 18 : 22, car.Position.y, 0);
        Assert.Equal(car.direction + "Top", car.GetComponent<CarSprite>().topSprite.sprite.name);
    }

    [Fact]
    public void CarWaitsBehindAStoppedCarThenClearsTheJam()
    {
        Play();
        Park(new Vector3(36, -25, 0));
        var front = SpawnCar(new Vector3(32, -20, 0), Car.Direction.North);
        // The front car never moves, so the rear car, spawned 10 units behind it, has to stop.
        front.speed = 0;
        var rear = SpawnCar(new Vector3(32, -30, 0), Car.Direction.North);
        Wait(2);
        Assert.True(rear.IsStopped);
        var stuck = 0;
        // Counts frames until the stuck front car is deactivated, capped at 600 (10 s); 300 frames
        // would be 5 s, inside the allowed 4 to 7.
        for (; stuck < 600 && front.gameObject.activeSelf; stuck++) Frames(1);
        Assert.InRange(stuck / 60f, 4, 7);
        Wait(0.5f);
        Assert.False(rear.IsStopped);
        // Once the jam clears, the rear car drives north again with positive y velocity.
        Assert.True(rear.Cached<Rigidbody2D>().velocity.y > 1);
    }

    [Fact]
    public void MovingCarKillsRunnerAndFollowersAndFarCarsGo()
    {
        Play();
        Park(new Vector3(0, -60, 0), false);
        var follower = Spawn(Game.followerSpawner.prefab, Runner.Position + new Vector3(0, 8, 0));
        var parked = SpawnCar(Runner.Position + new Vector3(-10, 0, 0), Car.Direction.North);
        parked.speed = 0;
        var moving = SpawnCar(Runner.Position + new Vector3(10, -10, 0), Car.Direction.North);
        Wait(0.5f);
        // Touching the stopped car for two frames does not kill, so only a moving car is deadly.
        Runner.Position = parked.Position;
        Frames(2);
        Assert.False(Runner.isDead);
        follower.transform.position = moving.Position;
        Frames(1);
        Runner.Position = moving.Position + new Vector3(0, 1, 0);
        var line = Do("wait 0.2");
        Assert.True(Runner.isDead);
        // Do lists events comma-separated, so thud and splat appear as a pair for each death.
        Assert.Contains("FollowerDeathByCarThud, FollowerDeathByCarSplat", line);
        Assert.Contains("PlayerDeathByCarThud, PlayerDeathByCarSplat", line);
        Assert.False(follower.activeSelf);
        // Moved 200 units away, the parked car is deactivated within a second.
        parked.Position += new Vector3(200, 0, 0);
        Wait(1);
        Assert.False(parked.gameObject.activeSelf);
    }

    [Fact]
    public void BuildingsBurnFlickerSoundNearAndKill()
    {
        Play();
        var burning = All<Building>().Where(b => b.GetComponent<BurningBuilding>() != null).ToList();
        Assert.Equal(3, burning.Count);
        var building = burning[0];
        Assert.True(building.fireList[0].activeSelf);
        Park(building.Position + new Vector3(0, -12, 0), false);
        var tint = 1f;
        // Over 120 frames, tracks the lowest blue value of the building's tint; the flicker must
        // dip to between 0.7 and 0.9.
        for (var i = 0; i < 120; i++, Frames(1))
            if (building.Cached<SpriteRenderer>().color.b < tint) tint = building.Cached<SpriteRenderer>().color.b;
        Assert.InRange(tint, 0.7f, 0.9f);
        Assert.True(building.GetComponent<AudioSource>().isPlaying);
        building.TurnOffFire();
        // Turning the fire off stops the sound in the same frame, while turning it on needs a
        // frame before it plays.
        Assert.False(building.GetComponent<AudioSource>().isPlaying);
        building.TurnOnFire();
        Wait(0.1f);
        Assert.True(building.GetComponent<AudioSource>().isPlaying);
        Runner.Position = building.Position + new Vector3(0, -30, 0);
        Wait(0.5f);
        Assert.False(building.GetComponent<AudioSource>().isPlaying);
        // 4.2 units below the building is inside the fire, and a death leaves a scorch stain.
        Runner.Position = building.Position + new Vector3(0, -4.2f, 0);
        Assert.Contains("PlayerDeathByFire", Do("wait 0.2"));
        Assert.Contains(All<SpriteRenderer>(), s => s.name == "ScorchStain(Clone)");
    }

    [Fact]
    public void DogWandersChasesAndBitesWithBarks()
    {
        Play();
        var dog = All<Dog>()[0];
        // At 30 units the dog only wanders; at 8 units it targets the runner and barks.
        Park(dog.Position + new Vector3(30, 0, 0), false);
        Wait(1);
        Assert.True(dog.Cached<Wander>().enabled);
        Runner.Position = dog.Position + new Vector3(8, 0, 0);
        Wait(0.6f);
        Assert.Equal(Runner.transform, dog.Cached<RigidbodyFollow>().target);
        Assert.Equal("Bark", dog.Cached<AudioSource>().clip.name);
        dog.gameObject.SetActive(false); // back from the pool, it takes up the chase again
        dog.gameObject.SetActive(true);
        Wait(0.6f);
        Assert.True(dog.Cached<RigidbodyFollow>().enabled);
        // Within six seconds of the chase the dog bites the runner.
        Assert.Contains("PlayerDeathByDog", Do("wait 6"));
    }

    [Fact]
    public void FollowerKilledWhileFollowingScoresWithSoundAnimationAndStain()
    {
        Play();
        Park(new Vector3(0, -60, 0));
        var follower = Spawn(Game.followerSpawner.prefab, Runner.Position + new Vector3(8, 0, 0));
        // Only the follower 8 units away starts following within 0.6 s; the stranger 40 units off
        // does not, so drowning both counts just one kill.
        var stranger = Spawn(Game.followerSpawner.prefab, Runner.Position + new Vector3(40, 0, 0));
        Wait(0.6f);
        follower.transform.position = Scene.PondPosition;
        stranger.transform.position = Scene.PondPosition;
        var line = Do("wait 0.1");
        Assert.Contains("Kills=1", line);
        Assert.Contains("FollowerDeathByDrowning", line);
        Assert.False(follower.activeSelf);
        Assert.True(stranger.activeSelf);
        Assert.Contains(All<ParticleSystem>(), p => p.name == "SplashDeath(Clone)");
        Assert.Contains(All<SpriteRenderer>(), s => s.name == "SplashStain(Clone)");

        // A follower that runs into a burning building burns for a second before it goes.
        var building = All<BurningBuilding>()[0];
        Runner.Position = building.Position + new Vector3(0, -20, 0);
        var burning = Spawn(Game.followerSpawner.prefab, Runner.Position + new Vector3(8, 0, 0));
        Wait(0.6f);
        // Placed in the fire, the follower is alight but still active at 0.5 s and gone by 1.1 s.
        burning.transform.position = building.Position + new Vector3(0, -4.2f, 0);
        Wait(0.5f);
        Assert.True(burning.GetComponent<Follower>().fire.activeSelf);
        Assert.True(burning.activeSelf);
        Wait(0.6f);
        Assert.False(burning.activeSelf);
        // The drowning and the burning make two kills in the tally.
        Assert.Equal(2, Game.hud.killTally.Count);
    }

    [Fact]
    public void QuickKillsMakeACombo()
    {
        Play();
        var crowd = Game.comboListener.Cached<AudioSource>();
        // Three deaths in one frame give "x3!"; null is passed because the listener is only
        // counting calls.
        for (var i = 0; i < 3; i++) Game.comboListener.FollowerDidDie(null);
        Assert.Equal("x3!", Game.comboListener.comboLabel.Text);
        Assert.True(Game.comboListener.comboLabel.gameObject.activeSelf);
        Wait(0.5f);
        // Half a second in, the crowd sound has faded to between 0.1 and 0.15.
        Assert.InRange(crowd.volume, 0.1f, 0.15f);
        Wait(1.1f);
        Assert.False(Game.comboListener.comboLabel.gameObject.activeSelf);

        for (var i = 0; i < 8; i++) Game.comboListener.FollowerDidDie(null);
        Wait(1);
        Game.comboListener.FollowerDidDie(null);
        // Eight kills, a one-second gap, then one more still gives x9, so that gap does not end
        // the combo.
        Assert.Equal("x9!", Game.comboListener.comboLabel.Text);
        Assert.Contains("AudienceComboOver", Do("wait 2.5"));
    }

    [Fact]
    public void EnergyDrainsAndPickupsRefillAndAreReplaced()
    {
        Play();
        var energy = Runner.Cached<Energy>();
        Wait(5.1f);
        // After 5.1 s, energy has drained to 15, and a pickup adds 4 to make 19.
        Assert.Equal(15, energy.Value);
        var pickups = All<EnergyPickup>();
        Runner.Position = pickups[0].Position;
        Wait(0.1f);
        Assert.Equal(19, energy.Value);
        Assert.Equal(pickups.Length, All<EnergyPickup>().Length);
        // The pickup count stays the same while the one taken is gone, so a new pickup replaces
        // it.
        Assert.DoesNotContain(pickups[0], All<EnergyPickup>());
        energy.Value = 100;
        // Value is clamped to the range 0 to 20, so 100 reads 20 and -1 reads 0.
        Assert.Equal(20, energy.Value);
        energy.Value = -1;
        Assert.Equal(0, energy.Value);
    }

    [Fact]
    public void ArrowsPointAtOffScreenEnergyNearby()
    {
        Play();
        var pickup = All<EnergyPickup>()[0];
        Park(pickup.Position + new Vector3(0, -25, 0));
        Wait(1.2f);
        // The arrows are the active children of the main camera.
        var arrows = Camera.main.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.NotEmpty(arrows);
        // One arrow's up vector must be within a dot of 0.99 of the direction from the camera to
        // the pickup.
        Assert.Contains(arrows, a => Vector2.Dot(a.up, ((Vector2)(pickup.Position - Camera.main.transform.position)).normalized) > 0.99f);
    }

    [Fact]
    public void InvincibilityPickupMakesTheRunnerInvincible()
    {
        Scene.invincibility = true;
        SetStatic(typeof(Game), "HasShownTut", true); // starts at the park or the street, a star ahead
        Relaunch();
        Play();
        var stars = All<InvincibilitySpawner>()[0].prefab.name + "(Clone)";
        // Picks the star nearest the runner.
        var ahead = All<Transform>().Where(t => t.name == stars).OrderBy(t => (t.position - Runner.Position).magnitude).First();
        var line = Do("wait 2");
        // Unity's == treats a destroyed object as null, so this shows the star was taken.
        Assert.True(ahead == null);
        Assert.Contains("alive invincible", line);
        Assert.False(Runner.Cached<Killable>().isKillable);
        // While invincible, player and follower layers ignore each other, and the runner is drawn
        // partly transparent.
        Assert.True(Physics2D.GetIgnoreLayerCollision(LayerMask.NameToLayer(Layers.Player), LayerMask.NameToLayer(Layers.Follower)));
        Assert.True(Runner.Cached<AlphaGroup>().Alpha < 1);
        // Three stars remain after one is taken, so the star was replaced.
        Assert.Equal(3, All<Transform>().Count(t => t.name == stars));
        Drown();
        Assert.False(Runner.isDead);
    }

    [Fact]
    public void PondSoundFadesInNearTheRunnerAndOutAway()
    {
        Play();
        var sound = All<PlaySoundIfNearLayer>()[0];
        Park(Scene.PondPosition + new Vector3(-8, 0, 0));
        Wait(1);
        Assert.True(sound.audioSource.isPlaying);
        // Eight units from the pond the sound plays near full volume; 30 units away it fades below
        // 0.1 within a second.
        Assert.InRange(sound.audioSource.volume, 0.9f, 1);
        Runner.Position = Scene.PondPosition + new Vector3(-30, 0, 0);
        Wait(1);
        Assert.InRange(sound.audioSource.volume, 0, 0.1f);
    }
}
