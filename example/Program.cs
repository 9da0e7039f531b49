// The example: the game's part, nothing more. It loads the plug-in as BepInEx does, spawns the local survivor as the
// game and the emotes API do, then runs its arguments as steps: an emote's name plays it and lets one frame pass, a
// number lets that many seconds of game time pass, and @Name sends the animation event Name to each object that has an
// Animator, as the clip would. After each step it prints what the step did.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EmotesAPI;
using RoR2;
using sp00kyEmotes;
using sp00kyEmotes.Scripts;
using UnityEngine;
using UnityEngine.Networking;
using static System.Console;

public static class Program
{
    static int sounds;
    static int effects;

    public static void Main(string[] args)
    {
        LoadPlugin();
        WriteLine($"sound banks loaded: {AkSoundEngine.banks.Count}");
        WriteLine($"world props: {Names(CustomEmotesAPI.worldProps)}");
        foreach (var emote in CustomEmotesAPI.emotes)
        {
            var parameters = emote.parameters;
            WriteLine($"emote {emote.name}: clips [{Names(parameters.animationClip.Concat(parameters.secondaryAnimation))}], start [{string.Join(", ", parameters._wwiseEventName)}], stop [{string.Join(", ", parameters._wwiseStopEvent)}]{(emote.blacklisted ? ", blacklisted" : "")}");
        }
        WriteLine($"tracker: {sp00kyEmotesPlugin.tracker.name}, BoneMapperTracker {(bool)sp00kyEmotesPlugin.tracker.GetComponent<BoneMapperTracker>()}");
        WriteLine($"Risk of Rain 2 prefabs: {Names(new[] { Assets.muzzleFlashPrefab, Assets.tracerPrefab, Assets.hitEffectPrefab, Assets.ejectPrefab })}");
        SpawnSurvivor();
        foreach (var step in args)
            Step(step);
    }

    public static void LoadPlugin()
    {
        new GameObject { name = "BepInEx_Manager" }.AddComponent<sp00kyEmotesPlugin>();
        Time.Pass(Time.fixedDeltaTime);
    }

    // The local survivor: a body, its model with a CharacterModel, and under the model a BoneMapper with its Animator.
    public static BoneMapper SpawnSurvivor()
    {
        var body = new GameObject { name = "CommandoBody" };
        var model = new GameObject { name = "mdlCommando" };
        model.AddComponent<CharacterModel>();
        model.transform.SetParent(body.transform);
        var mapper = new GameObject { name = "BoneMapper" }.AddComponent<BoneMapper>();
        mapper.a2 = mapper.gameObject.AddComponent<Animator>();
        mapper.model = model;
        mapper.transform.SetParent(model.transform);
        body.transform.position = new Vector3(5, 0, 5);
        NetworkServer.active = true;
        return CustomEmotesAPI.localMapper = mapper;
    }

    public static void Step(string step)
    {
        var mapper = CustomEmotesAPI.localMapper;
        if (step.StartsWith("@"))
        {
            foreach (var animator in Object.FindObjectsOfType<Animator>())
                animator.gameObject.SendMessage(step.Substring(1));
        }
        else if (float.TryParse(step, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        {
            Time.Pass(seconds);
        }
        else
        {
            CustomEmotesAPI.PlayAnimation(step, mapper);
            Time.Pass(Time.fixedDeltaTime);
        }
        var dancing = sp00kyEmotesPlugin.tracker.GetComponent<BoneMapperTracker>().boneMappers.Contains(mapper);
        var model = mapper.model.GetComponent<CharacterModel>();
        WriteLine($"> {step}: emote {mapper.currentClip?.name ?? "none"}, a2.speed {mapper.a2.speed}, in tracker {dancing}, DeadComp {Object.FindObjectsOfType<DeadComp>().Length}, model {model.visibility} ({model.invisibilityCount})");
        Show("props", mapper.props.Select(Place));
        Show("world props", Object.FindObjectsOfType<Animator>().Where(animator => animator != mapper.a2).Select(animator => Place(animator.gameObject)));
        Show("sounds", AkSoundEngine.posted.Skip(sounds).Select(sound => sound.name));
        Show("effects", EffectManager.spawned.Skip(effects).Select(effect => $"{effect.prefab.name} at {effect.origin}"));
        sounds = AkSoundEngine.posted.Count;
        effects = EffectManager.spawned.Count;
    }

    static string Names(IEnumerable<Object> objects) => string.Join(", ", objects.Select(obj => obj.name));

    static string Place(GameObject obj) => $"{obj.name} at {obj.transform.position}";

    static void Show(string label, IEnumerable<string> items)
    {
        if (items.Any())
            WriteLine($"  {label}: {string.Join(", ", items)}");
    }
}
