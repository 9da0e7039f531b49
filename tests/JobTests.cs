// One test a job, through the plug-in as the example loads it and the survivor as the example spawns it.
using System.Linq;
using EmotesAPI;
using RoR2;
using sp00kyEmotes;
using sp00kyEmotes.Scripts;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// The tests share the stand-ins' static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    static JobTests() => Program.LoadPlugin();

    static string[] PostedSince(int count) => AkSoundEngine.posted.Skip(count).Select(sound => sound.name).ToArray();

    static GameObject[] WorldProps(string name) => Object.FindObjectsOfType<Animator>().Select(animator => animator.gameObject).Where(obj => obj.name == name).ToArray();

    [Fact]
    public void LoadingThePluginRegistersTheEmotesAndWorldProps()
    {
        Assert.Equal(new[] { "spooky skele", "spooky dance", "heavythriller", "spinning ghost", "skele dance", "spooky skele loop", "ImDead", "Rattle em Boys!", "Delete Rattle em", "Spawn Redead" }, CustomEmotesAPI.emotes.Select(emote => emote.name));
        Assert.Equal(new[] { "Rattle em Boys!", "Delete Rattle em" }, CustomEmotesAPI.emotes.Where(emote => emote.blacklisted).Select(emote => emote.name));
        Assert.DoesNotContain(null, CustomEmotesAPI.emotes.SelectMany(emote => emote.parameters.animationClip.Concat(emote.parameters.secondaryAnimation)));
        Assert.Equal(new[] { "imDeadSkele", "RattleEm" }, CustomEmotesAPI.worldProps.Select(prop => prop.name));
    }

    [Fact]
    public void SpookyDanceFollowsTheMusicUntilAnotherEmote()
    {
        var mapper = Program.SpawnSurvivor();
        var tracker = sp00kyEmotesPlugin.tracker.GetComponent<BoneMapperTracker>();
        Program.Step("spooky dance");
        Assert.Equal("SpookyDance", Assert.Single(mapper.props).name);
        Program.Step("5");
        Assert.Equal(2, mapper.a2.speed);
        Program.Step("10");
        Assert.Equal(4, mapper.a2.speed);
        Assert.Contains(mapper, tracker.boneMappers);
        Program.Step("spinning ghost");
        Assert.DoesNotContain(mapper, tracker.boneMappers);
        Assert.Empty(mapper.props);
    }

    [Fact]
    public void ImDeadLeavesASkeletonInPlaceUntilAnotherEmote()
    {
        var mapper = Program.SpawnSurvivor();
        var model = mapper.model.GetComponent<CharacterModel>();
        Program.Step("ImDead");
        Program.Step("ImDead");
        Assert.Single(Object.FindObjectsOfType<DeadComp>());
        Program.Step("@MakeInvisible");
        Assert.Equal((VisibilityLevel.Invisible, 1), (model.visibility, model.invisibilityCount));
        Program.Step("@SpawnSkeleton");
        var skeleton = Assert.Single(WorldProps("imDeadSkele"));
        Program.Step("@SpawnSkeleton");
        Assert.Same(skeleton, Assert.Single(WorldProps("imDeadSkele")));
        Assert.Equal(mapper.transform.root.position + new Vector3(0, 0, 1), skeleton.transform.position);
        Program.Step("spooky skele");
        Assert.Equal((VisibilityLevel.Visible, 0), (model.visibility, model.invisibilityCount));
        Assert.Empty(Object.FindObjectsOfType<DeadComp>());
    }

    [Fact]
    public void RagdollShrinksTheJointsAndExplodesAfterThreeSeconds()
    {
        var skeleton = new GameObject();
        var animator = skeleton.AddComponent<Animator>();
        var events = skeleton.AddComponent<TestEvents>();
        var capsule = new GameObject().AddComponent<CapsuleCollider>();
        var sphere = new GameObject().AddComponent<SphereCollider>();
        var joints = new[] { capsule.gameObject.AddComponent<CharacterJoint>(), sphere.gameObject.AddComponent<CharacterJoint>() };
        events.CharacterJointColliders.AddRange(joints);
        var posted = AkSoundEngine.posted.Count;
        skeleton.SendMessage("EnableRagdoll");
        Assert.False(animator.enabled);
        Time.Pass(2.9f);
        Assert.Empty(PostedSince(posted));
        Time.Pass(0.2f);
        Assert.Equal(new[] { "Play_Skeleton_explode" }, PostedSince(posted));
        Assert.Equal((0.2f, 0.5f), (capsule.radius, sphere.radius));
        Assert.All(joints, joint => Assert.False(joint));
        Object.Destroy(skeleton);
    }

    [Fact]
    public void RattleEmShootsUntilDeleted()
    {
        var mapper = Program.SpawnSurvivor();
        Program.Step("Rattle em Boys!");
        var first = Assert.Single(WorldProps("RattleEm"));
        Program.Step("Rattle em Boys!");
        var rattleEm = Assert.Single(WorldProps("RattleEm"));
        Assert.False(first);
        Assert.Equal(mapper.transform.root.position + new Vector3(0, 0, 2.5f), rattleEm.transform.position);
        var effects = EffectManager.spawned.Count;
        Program.Step("@Shoot");
        var childLocator = rattleEm.GetComponent<ChildLocator>();
        Assert.Equal(new[] { ("Muzzleflash1", childLocator.FindChildGameObject("Muzzle").transform.position), ("Bandit2Reload", childLocator.FindChildGameObject("Eject").transform.position) }, EffectManager.spawned.Skip(effects).Select(effect => (effect.prefab.name, effect.origin)));
        Program.Step("Delete Rattle em");
        Assert.Empty(WorldProps("RattleEm"));
        Program.Step("Delete Rattle em");
    }

    [Fact]
    public void RedeadAndSoundEmotesStartAndStopTheirSounds()
    {
        var mapper = Program.SpawnSurvivor();
        var posted = AkSoundEngine.posted.Count;
        Program.Step("Spawn Redead");
        var redead = Assert.Single(mapper.props);
        Assert.Equal(("redead", mapper.transform.root.position), (redead.name, redead.transform.position));
        Program.Step("spinning ghost");
        Assert.Empty(mapper.props);
        Program.Step("heavythriller");
        Assert.Equal(new[] { "Play_Redead_Spawn", "Stop_Redead_Spawn", "Play_Spooky2", "Stop_Spooky2" }, PostedSince(posted));
    }

    [Fact]
    public void AClientSpawnsNoWorldProps()
    {
        Program.SpawnSurvivor();
        var worldProps = WorldProps("RattleEm").Length + WorldProps("imDeadSkele").Length;
        NetworkServer.active = false;
        Program.Step("Rattle em Boys!");
        Program.Step("ImDead");
        Program.Step("@SpawnSkeleton");
        Program.Step("none");
        NetworkServer.active = true;
        Assert.Equal(worldProps, WorldProps("RattleEm").Length + WorldProps("imDeadSkele").Length);
    }
}
