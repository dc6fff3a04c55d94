/*
 * Checks the buffet entity framework and the effect components by watching what they do. Some
 * tests run the whole game through TestGame and advance it with "wait" commands. Others build a
 * bare World after Frame.Reset and drive it by hand with Update, FixUpdate or frame steps. Probe
 * records every event it receives and whether the world already knew it during OnInit.
 * ProbeManager records the entities whose destruction actually ran, so deferred destruction and
 * event routing can be seen from outside.
 */
using System.Collections.Generic;
using buffet;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The buffet framework (world, managers, entities, components, events) and the effect components.</summary>
public class BuffetTests
{
    // An entity that keeps what it receives: none of the game's entities override OnRecvEvent.
    class Probe : Entity
    {
        /// <summary>
        /// Kept in arrival order, so a test can check both which events reached the entity and
        /// their sequence.
        /// </summary>
        public readonly List<GameEvent> Received = new List<GameEvent>();
        public bool FoundOnInit;

        public Probe(ulong id, World world, GameObject res) : base(id, world, res)
        {
        }

        protected override void OnInit()
        {
            // True only if the world already indexes this entity by its id when OnInit runs, which
            // shows that registration comes before initialisation.
            FoundOnInit = PWorld.GetEntity(PID) == this;
        }

        protected override void OnRecvEvent(GameEvent evt)
        {
            Received.Add(evt);
        }
    }

    /// <summary>
    /// Builds Probes on plain new GameObjects and logs each destruction it carries out, which lets
    /// a test tell a requested DestroyEntity from the one performed at update.
    /// </summary>
    class ProbeManager : EntityManager
    {
        public readonly List<Entity> Destroyed = new List<Entity>();

        public ProbeManager(World world) : base(world)
        {
        }

        protected override Entity OnCreateEntity(ulong id, World world, string res)
        {
            // The resource string only names the new GameObject; nothing is loaded or pooled here.
            return new Probe(id, world, new GameObject(res));
        }

        protected override void OnDestroyEntity(Entity e)
        {
            // Runs when the manager processes its pending destroys, not at DestroyEntity, and the
            // Destroyed checks rely on that timing.
            Destroyed.Add(e);
        }
    }

    [Fact]
    public void SpriteEntitiesGoAtTheEndOfTheWorldsUpdateAndTheirObjectIsPooledForTheNext()
    {
        using TestGame game = new TestGame();
        game.Run("wait 1");
        World world = GameGlobal.Get().PWorld;
        SpriteManager sprites = world.GetEntityManager<SpriteManager>();
        SpriteEntity entity = sprites.CreateEntity<SpriteEntity>("Money/img/gold");
        GameObject res = entity.PRes;
        // A sprite entity is also indexed under its GameObject's instance id, so the world can map
        // a scene object back to its entity.
        Assert.Same(entity, world.GetEntity(res.GetInstanceID()));

        sprites.DestroyEntity(entity);
        // Destroying only marks the entity: it stays reachable by id until the world next updates.
        Assert.Same(entity, world.GetEntity(entity.PID));
        game.Run("wait 0.1");
        // After 0.1 s of updates both index entries are gone, and the object is deactivated rather
        // than deleted.
        Assert.Null(world.GetEntity(entity.PID));
        Assert.Null(world.GetEntity(res.GetInstanceID()));
        Assert.False(res.activeSelf);

        SpriteEntity next = sprites.CreateEntity<SpriteEntity>("Money/img/gold");
        // Creating from the same resource path takes the pooled object back and reactivates it,
        // yet the new entity gets a larger id, so ids are not reused along with objects.
        Assert.Same(res, next.PRes);
        Assert.True(res.activeSelf);
        Assert.True(next.PID > entity.PID);
        // a deactivated entity does not outlive the manager's next update
        next.SetActive(false);
        game.Run("wait 0.1");
        Assert.Null(world.GetEntity(next.PID));

        // Adding a manager type the world already has returns null and leaves the registered one
        // in place; modules behave the same, and ModGame is already present in a running game.
        Assert.Null(world.AddEntityManager<SpriteManager>());
        Assert.Same(sprites, world.GetEntityManager<SpriteManager>());
        Assert.Null(world.AddModule<ModGame>());
        int level = 0;
        // The level passed to LoadLevel reaches OnLoadLevel subscribers unchanged: 3 in, 3 out.
        world.GetModule<ModGame>().OnLoadLevel += value => level = value;
        world.GetModule<ModGame>().LoadLevel(3);
        Assert.Equal(3, level);
    }

    [Fact]
    public void EventsReachTheirTargetUntilItIsDestroyedAndWithoutATargetGoNowhere()
    {
        // Frame.Reset precedes a bare World built without a TestGame; events here are delivered
        // during SendEvent itself, with no update in between.
        Frame.Reset();
        World world = new World();
        ProbeManager probes = world.AddEntityManager<ProbeManager>();
        Probe shooter = probes.CreateEntity<Probe>("shooter");
        Probe target = probes.CreateEntity<Probe>("target");
        Assert.True(target.FoundOnInit);
        ComCollision com = target.Addomponent<ComCollision>();

        // Routing goes by the to id alone. The bullet hit reaches target, the component's hurt
        // event reaches shooter, and the self-addressed event reaches target. An event with to
        // left unset, or naming the unknown id 9999, reaches nobody, so target gets two events and
        // shooter one.
        shooter.SendEvent(new EvtBulletHit { from = shooter.PID, to = target.PID, hitDamage = 25 });
        com.SendEvent(new EvtPlayHurt { from = target.PID, to = shooter.PID });
        target.SendEvent(new EvtPlayHurt { to = target.PID });
        world.SendEvent(new GameEvent { from = shooter.PID });
        world.SendEvent(new GameEvent { to = 9999 });

        Assert.Equal(25, Assert.IsType<EvtBulletHit>(target.Received[0]).hitDamage);
        Assert.IsType<EvtPlayHurt>(target.Received[1]);
        Assert.Equal(2, target.Received.Count);
        Assert.Equal(target.PID, Assert.IsType<EvtPlayHurt>(Assert.Single(shooter.Received)).from);

        // destroying waits for the manager's update; until then the entity is still reached
        probes.DestroyEntity(target);
        // Sent after DestroyEntity but before any update, this still arrives, making three.
        world.SendEvent(new GameEvent { to = target.PID });
        Assert.Equal(3, target.Received.Count);
        // The update carries out the pending destroy: OnDestroyEntity runs once for target, its
        // object is deactivated, and later events addressed to it are dropped.
        world.Update(0.02f);
        Assert.Equal(new Entity[] { target }, probes.Destroyed);
        Assert.False(target.PRes.activeSelf);
        world.SendEvent(new GameEvent { to = target.PID });
        Assert.Equal(3, target.Received.Count);
    }

    [Fact]
    public void JumpWithTimeArcsToItsOwnTargetInThatTimeAndEndsAfterItsDuration()
    {
        using TestGame game = new TestGame();
        game.Run("wait 1");
        World world = GameGlobal.Get().PWorld;
        ProbeManager probes = world.AddEntityManager<ProbeManager>();
        Probe ball = probes.CreateEntity<Probe>("ball");
        Probe other = probes.CreateEntity<Probe>("other");
        Probe zombie = probes.CreateEntity<Probe>("zombie");
        // The Zombie tag changes where a jump to the zero vector lands.
        zombie.PRes.tag = "Zombie";
        // Only x and z of this position matter for the zombie, which lands at (4, 0, 4) on the
        // ground, not at height 9.
        GameGlobal.Get().PlayerPosition = new Vector3(4, 9, 4);
        foreach (Probe p in new[] { ball, other, zombie })
        {
            // PDuring of 2 s: each jump takes 1 s, so at 1.1 s all three have landed and none is
            // destroyed, while by 2.1 s all three are.
            p.Addomponent<ComMovement>().PDuring = 2;
        }

        ball.JumpWithTime(new Vector3(10, 0, 0), 1);
        other.JumpWithTime(new Vector3(0, 0, -10), 1);
        // a zombie sent to zero jumps to the player on the ground
        zombie.JumpWithTime(Vector3.zero, 1);
        game.Run("wait 0.5");
        Vector3 mid = ball.PRes.transform.position;
        // Half-way through the one-second jump, the ball is between its start and end in x and
        // clearly above the ground, so the path arcs instead of running flat.
        Assert.InRange(mid.x, 1f, 9f);
        Assert.True(mid.y > 0.1f, mid.ToString());

        game.Run("wait 0.6");
        // Just past the jump time, each entity sits within 0.01 of its own target; one entity's
        // jump does not disturb another's.
        Assert.True((new Vector3(10, 0, 0) - ball.PRes.transform.position).magnitude < 0.01f);
        Assert.True((new Vector3(0, 0, -10) - other.PRes.transform.position).magnitude < 0.01f);
        Assert.True((new Vector3(4, 0, 4) - zombie.PRes.transform.position).magnitude < 0.01f);
        Assert.Empty(probes.Destroyed);

        game.Run("wait 1");
        Assert.Equal(3, probes.Destroyed.Count);
        Assert.Null(world.GetEntity(ball.PID));
    }

    [Fact]
    public void ACollisionWithinThisStepsTravelStopsTheEntity()
    {
        Frame.Reset();
        World world = new World();
        ProbeManager probes = world.AddEntityManager<ProbeManager>();
        Probe near = probes.CreateEntity<Probe>("near");
        Probe far = probes.CreateEntity<Probe>("far");
        far.PRes.transform.position = new Vector3(0, 0, -1);
        foreach (Probe p in new[] { near, far })
        {
            p.Addomponent<ComCollision>().PSpeed = 10;
        }
        GameObject wall = new GameObject("wall");
        // A bare Collider is enough for the wall to count as an obstacle.
        wall.AddComponent<Collider>();
        wall.transform.position = new Vector3(0, 0, 0.1f);

        // 10 a second for 0.02 s reaches 0.2 ahead: the wall is 0.1 from near, 1.1 from far
        world.FixUpdate(0.02f);
        // The hit deactivates near within FixUpdate itself; far is out of reach this step and
        // stays active.
        Assert.False(near.PIsActive);
        Assert.True(far.PIsActive);
        world.Update(0.02f);
        // Deactivation alone does not destroy: the manager destroys near only on the following
        // Update.
        Assert.Equal(new Entity[] { near }, probes.Destroyed);
    }

    [Fact]
    public void TweensMoveOverTheirTimeRunTheirEndOnceAndStopWhenKilled()
    {
        Frame.Reset();
        GameObject go = new GameObject("toast");
        ComTween tween = go.AddComponent<ComTween>();
        Frame.Step(0.02f);
        int done = 0;
        // Linear 0 to 200 over 2 s: after 1 s y is about 100, and after 2.5 s it is exactly 200,
        // with OnComplete having run once rather than on every frame past the end.
        tween.LocalMoveTo(new Vector3(0, 200, 0), 2, Ease.Linear).OnComplete(() => done++);
        OwnCodeTests.Steps(1);
        Assert.InRange(go.transform.localPosition.y, 95f, 105f);
        OwnCodeTests.Steps(1.5f);
        Assert.Equal(200f, go.transform.localPosition.y);
        Assert.Equal(1, done);

        // later calls run one after another too, the second from where the first ends
        tween.LocalMoveTo(Vector3.zero, 1);
        tween.LocalMoveTo(new Vector3(0, 100, 0), 1);
        // From y 200 the first tween is about half-way, near 100, at 0.5 s; the second then goes 0
        // to 100 over its own second, near 50 at 1.5 s and exactly 100 at 2 s.
        OwnCodeTests.Steps(0.5f);
        Assert.InRange(go.transform.localPosition.y, 95f, 105f);
        OwnCodeTests.Steps(1);
        Assert.InRange(go.transform.localPosition.y, 45f, 55f);
        OwnCodeTests.Steps(0.5f);
        Assert.Equal(100f, go.transform.localPosition.y);

        tween.ScaleTo(Vector3.one * 3, 1);
        OwnCodeTests.Steps(0.5f);
        // KillAll half-way through a scale from 1 to 3 stops it where it is, near 2, and a further
        // second leaves the scale unchanged.
        tween.KillAll();
        Vector3 scale = go.transform.localScale;
        OwnCodeTests.Steps(1);
        Assert.Equal(scale, go.transform.localScale);
        Assert.InRange(scale.x, 1.5f, 2.5f);
    }

    [Fact]
    public void TheLineFollowsTheFisherAndTheHookEachFrame()
    {
        Frame.Reset();
        // The line component is given only the fisher and hook transforms; its LineRenderer is
        // read from the same object after one frame.
        ComLineReader reader = new GameObject("line").AddComponent<ComLineReader>();
        reader.player = new GameObject("fisher").transform;
        reader.hook = new GameObject("hook").transform;
        reader.player.position = new Vector3(1, 2, 3);
        reader.hook.position = new Vector3(4, -5, 6);
        Frame.Step(0.02f);
        LineRenderer line = reader.GetComponent<LineRenderer>();
        // Point 0 follows the fisher and point 1 the hook, both in world coordinates and refreshed
        // each frame.
        Assert.Equal(new Vector3(1, 2, 3), line.GetPosition(0));
        Assert.Equal(new Vector3(4, -5, 6), line.GetPosition(1));

        reader.hook.position = new Vector3(7, -8, 9);
        Frame.Step(0.02f);
        Assert.Equal(new Vector3(7, -8, 9), line.GetPosition(1));

        // a hook under a moved parent: the line still ends at the hook
        reader.hook.SetParent(reader.player);
        reader.hook.localPosition = new Vector3(0, -4, 0);
        Frame.Step(0.02f);
        // Local (0, -4, 0) under a fisher at (1, 2, 3) is world (1, -2, 3), which is what point 1
        // must show.
        Assert.Equal(new Vector3(1, -2, 3), line.GetPosition(1));
    }

    [Fact]
    public void AlphaAndScaleEffectsPulseBackAndForthUntilStopped()
    {
        Frame.Reset();
        GameObject go = new GameObject("tip");
        Image image = go.AddComponent<Image>();
        AlphaEffect alpha = go.AddComponent<AlphaEffect>();
        ScaleEffect scale = go.AddComponent<ScaleEffect>();
        scale.max_scale = 1.5f;
        // Scale pulses between 1 and max_scale 1.5; with speed 0.5 it peaks near 1.5 at 0.5 s and
        // is back near 1 at 1 s.
        scale.speed = 0.5f;

        OwnCodeTests.Steps(0.5f);
        // Alpha starts full and falls, about 0.5 at 0.5 s and near 0 at 1 s, then rises again to
        // about 0.5 at 1.5 s.
        Assert.InRange(image.color.a, 0.45f, 0.55f);
        Assert.InRange(go.transform.localScale.x, 1.45f, 1.5f);
        OwnCodeTests.Steps(0.5f);
        Assert.InRange(image.color.a, 0f, 0.05f);
        Assert.InRange(go.transform.localScale.x, 0.99f, 1.05f);
        OwnCodeTests.Steps(0.5f);
        Assert.InRange(image.color.a, 0.45f, 0.55f);

        // After StopEffect both values hold where they were; another half second changes neither.
        alpha.StopEffect();
        scale.StopEffect();
        Color color = image.color;
        Vector3 size = go.transform.localScale;
        OwnCodeTests.Steps(0.5f);
        Assert.Equal(color, image.color);
        Assert.Equal(size, go.transform.localScale);
    }
}
