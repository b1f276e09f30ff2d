/*
 * Tests the level's hazards and the spring pickup: grandma's view cone reacting to dragged or
 * newly appeared interactables, the extinguisher and its house, fire ignition and spread across
 * carpet spots, spill scrubbing, and the spring's tether, the bin and the spring snapping. Burning
 * and NearestSpot search every Ignitable in the scene on each call, so they see spots created
 * while a Fact runs. Most Facts start Level1, adjust fields right after Start and step simulated
 * time. One Fact builds its own scene through Simulation.SceneBuilder before loading it.
 */
using System.Collections.Generic;
using System.Linq;
using Hazards;
using Host;
using SpringConstrainedPickup;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

namespace Tests
{
    public class HazardTests : LevelTest
    {
        /// <summary>
        /// Lists the spots whose isIgnited value is true at the moment of the call.
        /// </summary>
        private static List<Ignitable> Burning() =>
            Object.FindObjectsByType<Ignitable>(FindObjectsSortMode.None).Where(i => i.isIgnited.Value).ToList();

        /// <summary>
        /// Picks the spot closest to the point in 2D; First throws if the scene has no Ignitable.
        /// </summary>
        private static Ignitable NearestSpot(float x, float y) =>
            Object.FindObjectsByType<Ignitable>(FindObjectsSortMode.None)
                .OrderBy(i => Vector2.Distance(i.transform.position, new Vector2(x, y))).First();

        [Fact]
        public void ADraggedBananaInHerViewCostsSanityAndQueuesHerReaction()
        {
            Start("Level1");
            // Energy at zero makes her first entry the bed, as the queue assert below shows.
            NeedOf(Grandma, "Energy").value = 0f;
            Run("wait 1");
            var cone = Get<MeshRenderer>("FieldOfView");
            Assert.False(cone.enabled);
            // Before any drag the cone is hidden, and the mesh vertex at index 26 lies above y =
            // 6.
            Assert.True(Get<MeshFilter>("FieldOfView").mesh.vertices[26].y > 6f);

            // Out of her view the drag shows the cone.
            Run("mouse -2 4.5", "down", "mouse -2.5 5", "wait 0.3");
            Assert.True(cone.enabled);
            Assert.Equal(3, Full("Sanity"));
            Run("mouse -0.5 4.5");
            // Moves the banana into her view, then polls for up to 1 s until one sanity is lost.
            for (int i = 0; i < 50 && Full("Sanity") == 3; i++) Run("wait 0.02");
            Assert.Equal(2, Full("Sanity"));
            // The penalty frame ends the drag.
            Assert.False(Get<SpringConstrainedPickup.Pickup>("Banana").isDragging);
            Assert.False(Find("SpringAnchor").activeSelf);
            // Her reaction to the banana is queued behind the bed.
            Assert.Equal(new[] { "BedIcon", "BubbleIcon" }, QueueIcons());
            Run("wait 1");
            // Holding it in view for another second costs no more sanity.
            Assert.Equal(2, Full("Sanity"));
            Run("up", "wait 0.5");
            Assert.False(cone.enabled);
        }

        [Fact]
        public void AnUndraggedInteractableInViewIsQueuedOnceItIsThreeSecondsOldAndTheConeKeepsFacingHerWay()
        {
            Start("Level1");
            Run("wait 0.02");
            // Spawns a puddle at (-7.5, 0), next to the couch she heads for.
            PuddleSpawner.Instance.Spawn(new Vector3(-7.5f, 0f, 0f));
            Run("wait 2.9");
            Assert.Equal(new[] { "CouchIcon" }, QueueIcons());
            Run("wait 0.2");
            // It is queued only once it is three seconds old, and appearing in her view costs no
            // sanity.
            Assert.Equal(new[] { "CouchIcon", "BubbleIcon" }, QueueIcons());
            Assert.Equal(3, Full("Sanity"));
            Run("wait 1.1");
            Assert.Equal(new Vector3(-8f, 0f, 0f), Find("Grandma").transform.position);
            // She is still at the couch, and the cone's vertex lies past x = -13, still facing the
            // direction she walked.
            Assert.True(Get<MeshFilter>("FieldOfView").mesh.vertices[26].x < -13f);
        }

        [Fact]
        public void AnExtinguisherHeldInViewAndThenLeftOutsideItsHouseCostsSanityEveryFourSeconds()
        {
            Start("Level1");
            NeedOf(Grandma, "Energy").value = 0f;
            // Energy at zero and a 20 s bed keep her in bed for the whole Fact.
            Get<ActionAdvertiser>("Bed").progressDuration = 20;
            Run("wait 1");
            // Dragging the extinguisher from (-6, 4.5) to (0, 4.5) in her view costs one sanity.
            Drag(-6f, 4.5f, 0f, 4.5f);
            Run("wait 1", "up");
            Assert.Equal(2, Full("Sanity"));
            Run("wait 2");
            Assert.Equal(2, Full("Sanity"));
            // After release, sanity drops by one at about 3.5 s and again 4 s later, reaching
            // zero.
            Run("wait 1.5");
            Assert.Equal(1, Full("Sanity"));
            Run("wait 4");
            Assert.Equal(0, Full("Sanity"));
        }

        [Fact]
        public void AFirstFireSeenClearsHerQueueAndShowsTheExclamationALaterOneQueuesBehindAndSheResolvesIt()
        {
            Start("Level1");
            // Bladder at zero sends her to the toilet, which faces both of the spots lit next.
            NeedOf(Grandma, "Bladder").value = 0f;
            Run("wait 0.02");
            NearestSpot(7f, 1f).Ignite();
            NearestSpot(6f, 1f).Ignite();
            // At the toilet she faces both fires; they are seen once 3 s old.
            Run("wait 2.9");
            Assert.Equal(new[] { "ToiletIcon" }, QueueIcons());
            Run("wait 0.2");
            // The first fire seen clears the toilet entry; both fires are queued and the
            // exclamation plays once.
            Assert.Equal(new[] { "BubbleIcon", "BubbleIcon" }, QueueIcons());
            Assert.True(Get<SpriteRenderer>("GrandmaReaction").enabled);
            Assert.Equal("Exclamation", SpriteOf("GrandmaReaction"));
            Assert.Equal(1, Count("[audio] Sfx plays once exclamation"));
            Run("wait 4.5");
            // About 4.5 s later she has dealt with a fire, printing its tag, and one heart is
            // gone.
            Assert.Contains("tag: Fire", Printed);
            Assert.Equal(2, Full("Heart"));
        }

        [Fact]
        public void ScrubbingASpillFastCleansIt()
        {
            Start("Level1");
            Run("wait 0.02");
            // Spawns a puddle at (3, -2) and scrubs it with full horizontal mouse input.
            PuddleSpawner.Instance.Spawn(new Vector3(3f, -2f, 0f));
            Run("mouse 3 -2", "down", "axis Mouse X 1", "wait 0.5");
            Assert.Contains("[audio] CleanPuddle plays cleanPuddle", Printed);
            // While scrubbing, the small bubbles emit at 4 per second and the spill's animation
            // runs at half speed.
            Assert.Equal(4f, Get<ParticleSystem>("BubblesSmall").emission.rateOverTime.constant);
            Assert.Equal(0.5f, Find("WaterSpill(Clone)").GetComponent<Animator>().speed);
            Run("wait 2");
            // About 2.5 s of scrubbing removes the spill, stops the bubbles and pauses the sound.
            Assert.False(Exists("WaterSpill(Clone)"));
            Assert.Equal(0f, Get<ParticleSystem>("BubblesSmall").emission.rateOverTime.constant);
            Assert.Contains("[audio] CleanPuddle pauses", Printed);
        }

        [Fact]
        public void ScrubbingPausesOnlyBelowTheHysteresisThresholdAndReleasingResets()
        {
            Start("Level1");
            Run("wait 0.02");
            PuddleSpawner.Instance.Spawn(new Vector3(3f, -2f, 0f));
            var animator = Find("WaterSpill(Clone)").GetComponent<Animator>();
            // Input of 0.15 keeps the scrub playing.
            Run("mouse 3 -2", "down", "axis Mouse X 1", "wait 0.3", "axis Mouse X 0.15", "wait 1");
            Assert.Equal(0, Count("CleanPuddle pauses"));
            Assert.Equal(0.5f, animator.speed);
            Run("axis Mouse X 0.1", "wait 1");
            // At 0.1 it pauses once and the animation stops.
            Assert.Equal(1, Count("CleanPuddle pauses"));
            Assert.Equal(0f, animator.speed);
            // Raising the input to 1 plays the sound again.
            Run("axis Mouse X 1", "wait 0.3");
            Assert.Equal(2, Count("CleanPuddle plays"));
            Run("up");
            // Release stops the animation and the bubbles and counts as a second pause.
            Assert.Equal(0f, animator.speed);
            Assert.Equal(0f, Get<ParticleSystem>("BubblesSmall").emission.rateOverTime.constant);
            Assert.Equal(2, Count("CleanPuddle pauses"));
            // A new scrub plays the sound again.
            Run("down", "wait 0.1");
            // The Mouse X axis is still at 1, so pressing again plays the sound a third time.
            Assert.Equal(3, Count("CleanPuddle plays"));
        }

        [Fact]
        public void ACandleIgnitesTheCarpetAndTheFireSpreadsAfterTheDelay()
        {
            Start("Level1");
            // Level1 has five ignitable spots before anything burns.
            Assert.Equal(5, Object.FindObjectsByType<Ignitable>(FindObjectsSortMode.None).Length);
            // Dragging the candle from (3, 3) onto the carpet at (5, 1) lights exactly one spot,
            // spawns a fire and starts the fire loop.
            Drag(3f, 3f, 5f, 1f);
            Run("wait 0.5");
            Assert.Single(Burning());
            Assert.True(Exists("Fire(Clone)"));
            Assert.Contains("[audio] FireLoop plays fireLoop", Printed);
            Run("wait 4.5");
            // Still only one spot burns at 5 s; by 6 s the fire has spread.
            Assert.Single(Burning());
            Run("wait 1");
            Assert.True(Burning().Count > 1);
        }

        [Fact]
        public void AFireHeldUnderTheExtinguisherGoesOutBeforeItSpreads()
        {
            Start("Level1");
            // A 9 s spread delay on every spot leaves the extinguisher the only thing that changes
            // the fire during the Fact.
            foreach (var spot in Object.FindObjectsByType<Ignitable>(FindObjectsSortMode.None)) spot.Set("spreadDelay", 9f);
            Run("wait 0.02");
            var first = NearestSpot(5f, 1f);
            first.Ignite();
            // Drags the extinguisher from its house onto the lit spot and keeps it held there.
            Drag(-6f, 4.5f, first.transform.position.x, first.transform.position.y);
            Run("wait 2.5");
            Assert.Empty(Burning());
            Assert.False(Exists("Fire(Clone)"));
            // Searches only the log after the loop started, so the stop that counts is one that
            // follows it.
            Assert.Contains("[audio] FireLoop stops", Printed.Substring(Printed.IndexOf("[audio] FireLoop plays fireLoop")));
            // Four seconds after release nothing has caught fire again.
            Run("up", "wait 4");
            Assert.Empty(Burning());
            // Left on the carpet, it no longer ends the drag of another object.
            Run("mouse -2 4.5", "down", "mouse -2.5 5", "wait 0.3");
            Assert.True(Get<MeshRenderer>("FieldOfView").enabled);
        }

        [Fact]
        public void ASpotInsideAWiderCarpetIsLinkedToAllSixNeighbours()
        {
            // Builds a scene with only a spot prefab, a carpet tilemap with 5 by 3 bounds at the
            // origin, and a manager with a 0.5 spot radius.
            Simulation.SceneBuilder = _ =>
            {
                var spot = Kit.Prefab("Ignitable");
                spot.tag = "Ignitable";
                spot.Add<CircleCollider2D>(("isTrigger", true));
                spot.Add<Ignitable>();
                var carpet = Kit.Obj("Carpet");
                carpet.tag = "IgnitableArea";
                carpet.Add<TilemapRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(5f, 3f, 0f));
                Kit.Obj("IgnitableManager").Add<IgnitableManager>(("ignitableRadius", 0.5f), ("ignitablePrefab", spot));
            };
            Simulation.LoadScene("Carpet");
            Run("wait 0.02");
            // Exactly two spots report six neighbours.
            Assert.Equal(2, Count("have 6 neighbours"));
        }

        [Fact]
        public void TheBinKeepsTheExtinguisherAndItsHouseCuesItsReturn()
        {
            Start("Level1");
            var icon = Get<SpriteRenderer>("CueIcon");
            Run("wait 0.02");
            // The cue is invisible while the extinguisher sits in its house.
            Assert.Equal(0f, icon.color.a);
            // The bin at x = 2 keeps the extinguisher, and the cue fades in to an alpha between
            // 0.85 and 1.
            Drag(-6f, 4.5f, 2f, 4.5f);
            Run("wait 0.5");
            Assert.True(Exists("FireExtinguisher"));
            Assert.InRange(icon.color.a, 0.85f, 1f);
            // Dragging it back into the house plays the insert sound and hides the cue again.
            Drag(2f, 4.5f, -6f, 4.5f);
            Assert.Contains("[audio] Sfx plays once insert", Printed);
            Assert.Equal(0f, icon.color.a);
        }

        [Fact]
        public void ADraggedBananaPullsOnATintedSpringAndTheBinDestroysIt()
        {
            Start("Level1");
            // Grabs the banana and moves the pointer to (-0.5, 4.5); the spring anchor follows the
            // pointer exactly.
            Run("mouse -2 4.5", "down", "mouse -0.5 4.5", "wait 0.1");
            var anchor = Find("SpringAnchor");
            var line = anchor.GetComponent<LineRenderer>();
            Assert.True(anchor.activeSelf);
            Assert.Equal(new Vector3(-0.5f, 4.5f, 0f), anchor.transform.position);
            // The line's end colour has a green channel strictly between 0 and 1, and its end
            // width is between 0.02 and just under 0.1.
            Assert.InRange(line.endColor.g, 0.01f, 0.99f);
            Assert.InRange(line.widthCurve.Evaluate(1f), 0.02f, 0.0999f);
            // Carried on to x = 2, the banana is destroyed by the bin.
            Run("mouse 1 4.5", "wait 0.4", "mouse 2 4.5", "wait 1");
            Assert.False(Exists("Banana"));
        }

        [Fact]
        public void YankingPastTheBreakForceSnapsTheSpring()
        {
            Start("Level1");
            // A 4 unit yank in a single frame snaps the spring: sound, particles and a hidden
            // anchor.
            Run("mouse -2 4.5", "down", "mouse -2 0.5", "wait 0.1");
            Assert.Contains("[audio] Sfx plays once springSnap", Printed);
            Assert.Contains("[particles] SpringBreakParticles plays", Printed);
            Assert.False(Find("SpringAnchor").activeSelf);
            Assert.True(Get<Pickup>("Banana").springBroke);
            // The freed banana is marked springBroke and has a linear damping of 3.
            Assert.Equal(3f, Get<Rigidbody2D>("Banana").linearDamping);
        }
    }
}
