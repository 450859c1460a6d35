/*
 * Drives the audio system inside a simulated scene and checks what actually plays. Each case
 * builds a scene through Load or Game, and Manager runs first in it, so an AudioManager holding
 * the shared _data catalogue and four mixers exists before any listener is made. Listener
 * registers its name in that same catalogue, so the eventId it stores is the one the manager looks
 * up. Sound and Send reach listeners only through AudioManager.Instance, and Run advances frames.
 * Src and Playing then read the resulting AudioSource state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;
using static Xunit.Assert;
using static AudioEventToggle;

public class AudioTests : World
{
    /// <summary>
    /// One catalogue is shared by the manager and every listener or trigger. If a name were
    /// registered in a different AudioManagerData, its id would reach no listener.
    /// </summary>
    readonly AudioManagerData _data;
    public AudioTests() { _data = ScriptableObject.CreateInstance<AudioManagerData>(); }
    static Vector2 V(float x_, float y_) => new Vector2(x_, y_);
    /// <summary>
    /// Makes a stereo clip s_ seconds long at 44100 Hz, for example 0.1 s gives 4410 samples per
    /// channel. Clip names carry the index digit that later checks read back.
    /// </summary>
    static AudioClip Clip(string n_, float s_) => AudioClip.Create(n_, (int)(44100 * s_), 2, 44100, false);
    static AudioSource[] Src(Component c_) => c_.GetComponentsInChildren<AudioSource>();
    /// <summary>
    /// Joins the clip names of playing sources under the given components, sorted by name, so the
    /// result does not depend on source order. For example "Calm1,sting0", or an empty string when
    /// nothing plays.
    /// </summary>
    static string Playing(params Component[] c_) => string.Join(",", c_.SelectMany(Src).Where(s_ => s_.isPlaying).Select(s_ => s_.clip.name).OrderBy(n_ => n_));
    /// <summary>
    /// The scene callback builds the manager before b_, so listeners created in b_ find
    /// AudioManager.Instance already set.
    /// </summary>
    void Load(Action b_) { SceneManager.AddToBuild("Main", () => { Manager(); b_(); }); SceneManager.LoadScene("Main"); }
    /// <summary>
    /// Sends an explicit On or Off for one target, with range (0,0) to (1,1), unlike Sound, which
    /// only triggers a one-shot.
    /// </summary>
    static void Send(AudioEventListener l_, GameObject t_, AudioEventToggle on_) => AudioManager.Instance.TriggerEvent(AudioEvent.Create(l_.eventId, t_, V(0, 0), V(1, 1), on_));
    static void Sound(AudioEventListener l_, GameObject t_ = null) => AudioManager.Instance.Trigger(t_ ?? l_.gameObject, l_.eventId);
    static void VolPan(AudioSource s_, float v_, float p_) => Equal(new[] { v_, p_ }, new[] { s_.volume, s_.panStereo }, (a_, b_) => Math.Abs(a_ - b_) < 1e-3f);
    static GameObject At(string n_, float x_) { var go = new GameObject(n_); go.transform.position = V(x_, 0); return go; }
    GameManager Game(Action m_, Action<int> l_ = null) => Builders.Game(Builders.Player(), new[] { new[] { V(30, 30) } }, () => { Manager(); m_(); }, l_);

    void Manager()
    {
        var m = new GameObject("AudioManager").AddComponent<AudioManager>();
        Builders.Set(m, "_data", _data);
        // All four mixers are assigned because the first case reads a "volume" parameter from each
        // of them.
        m.masterMixer = new AudioMixer(); m.sfxMixer = new AudioMixer(); m.ambMixer = new AudioMixer(); m.mxMixer = new AudioMixer();
    }

    AudioEventListener Listener(string n_, int c_ = 1, Action<AudioEventListener> f_ = null, float s_ = 1)
    {
        var l = new GameObject(n_).AddComponent<AudioEventListener>();
        // maxInstances defaults to 1 here, so a listener owns a single pooled source unless f_
        // raises it.
        l.eventId = _data.Add(n_); l.maxInstances = 1;
        Builders.Set(l, "_audio_clips", Enumerable.Range(0, c_).Select(i_ => Clip(n_ + i_, s_)).ToList());
        f_?.Invoke(l); return l;
    }
    /// <summary>
    /// The 30 s clip keeps the source playing through the spatial cases, and the 0.1 s fade-in
    /// finishes well within the 10 frames they run.
    /// </summary>
    AudioEventListener Spatial() => Listener("hit", 1, x_ => { x_.isSpatial = true; x_.fadeInTime = 0.1f; x_.volume = 0.5f; }, 30);
    static AudioTheme Theme(GameObject p_, string n_, bool loop_, float s_)
    {
        var t = new GameObject(n_).AddComponent<AudioTheme>();
        t.transform.parent = p_.transform;
        t.audioThemeData = ScriptableObject.CreateInstance<AudioThemeData>(); t.loop = loop_;
        t.clips = new[] { Clip(n_ + 1, s_), Clip(n_ + 2, s_) };
        t.intensityFadeTime = 0.5f; t.replayDelay = 1; return t;
    }

    [Fact]
    public void EventsReachListenerOfTheirIdVolumesInDb()
    {
        AudioEventListener shot = null, hit = null, unset = null;
        Load(() => { shot = Listener("shot"); hit = Listener("hit"); unset = Listener("__Unset__"); });
        var m = AudioManager.Instance;
        m.sfxVolume = 50; m.ambVolume = 0; m.mxVolume = 10;
        // Only shot0 may play. The listener named __Unset__ and a null event id must both produce
        // no sound.
        Sound(shot); Sound(unset); m.Trigger(m.gameObject, null); Run(1);
        Equal("shot0", Playing(shot, hit, unset));
        // GetFloat falls back to 1, which matches none of the expected values, so a missing
        // parameter fails the comparison.
        var db = new[] { m.masterMixer, m.sfxMixer, m.ambMixer, m.mxMixer }.Select(x_ => x_.GetFloat("volume", out float v) ? v : 1).ToArray();
        // Volumes on a 0..100 scale map to 20*log10(v/100) dB, with 0 floored at -80. So 50 gives
        // -6.0206, 10 gives -20, and master sits at 0 dB.
        Equal(new[] { 0f, -6.0206f, -80f, -20f }, db, (a_, b_) => Math.Abs(a_ - b_) < 1e-3f);
    }

    [Fact]
    public void RandomNoRepeatShuffleRoundsSequenceInOrder()
    {
        var l = new Dictionary<AudioPlayMode, AudioEventListener>();
        Load(() => { foreach (var p in Enum.GetValues<AudioPlayMode>()) l[p] = Listener(p.ToString(), 3, x_ => x_.playMode = p); });
        var played = l.Keys.ToDictionary(k_ => k_, k_ => new List<int>());
        for (int i = 0; i < 30; ++i)
            foreach (var p in l) { Sound(p.Value); played[p.Key].Add(Src(p.Value)[0].clip.name.Last() - '0'); }
        // Random must use all three clips and never repeat one back to back. Shuffle must play
        // each block of three as a permutation. Sequence must cycle 0,1,2 in order.
        var r = played[AudioPlayMode.Random];
        True(r.Distinct().Count() == 3 && Enumerable.Range(1, 29).All(i_ => r[i_] != r[i_ - 1]));
        for (int k = 0; k < 30; k += 3)
            Equal(new[] { 0, 1, 2 }, played[AudioPlayMode.Shuffle].Skip(k).Take(3).OrderBy(x_ => x_));
        Equal(Enumerable.Range(0, 30).Select(i_ => i_ % 3), played[AudioPlayMode.Sequence]);
    }

    [Fact]
    public void PoolReusesOldestSourceAndFadesInFromSilence()
    {
        AudioEventListener l = null;
        Load(() => { l = Listener("shot", 1, x_ => { x_.maxInstances = 3; x_.volume = 0.5f; x_.fadeInTime = 0.5f; }); });
        var s = Src(l);
        for (int i = 0; i < 3; ++i) { Sound(l); Run(6); }
        // Idle sources record -1. The largest sample position belongs to the source started first.
        var before = s.Select(x_ => x_.isPlaying ? x_.timeSamples : -1).ToArray();
        int oldest = Array.IndexOf(before, before.Max());
        Sound(l);
        // No frames run between the two reads, so every other source keeps its exact position and
        // only the oldest one rewinds to 0.
        Equal(before.Select((p_, i_) => i_ == oldest ? 0 : p_), s.Select(x_ => x_.timeSamples));
        // The fade starts from silence: 15 frames in, volume is 0.75 of the 0.5 target, which is
        // 0.375; after 31 frames it is the full 0.5.
        Run(15); Equal(0.5f * 0.75f, s[oldest].volume, 2);
        Run(16); Equal(0.5f, s[oldest].volume, 4);
    }

    [Fact]
    public void LoopsCappedAndQueuedTargetTakesSourceOnOff()
    {
        AudioEventListener l = null;
        Load(() => { l = Listener("hum", 1, x_ => { x_.loop = true; x_.maxInstances = 2; x_.fadeOutTime = 0.5f; }); });
        var t = Enumerable.Range(0, 4).Select(i_ => new GameObject("T" + i_)).ToArray();
        Send(l, t[0], On); Run(3);
        var a = Src(l).Single(x_ => x_.isPlaying);
        Send(l, t[1], On); Run(3);
        var b = Src(l).Single(x_ => x_ != a);
        int pa = a.timeSamples, pb = b.timeSamples;
        // Both sources are busy, so T2 and T3 wait. Taking T2 back out of the wait must not
        // restart a or b.
        Send(l, t[2], On); Send(l, t[3], On); Send(l, t[2], Off);
        True(a.timeSamples == pa && b.timeSamples == pb);
        // T0's Off hands source a straight to the waiting T3, so a keeps full volume instead of
        // fading out.
        Send(l, t[0], Off); Run(31); True(a.isPlaying && a.volume == 1f);
        // With nobody waiting, T3's Off fades a over 0.5 s: 0.25 after 15 frames, stopped after
        // 31, while b keeps playing for T1.
        Send(l, t[3], Off); Run(15); Equal(0.25f, a.volume, 2);
        Run(16); True(!a.isPlaying && b.isPlaying);
        Send(l, t[1], Off); Run(31); False(b.isPlaying);
        // a second On keeps the target's one loop; a freed source is taken before one still looping
        Send(l, t[0], On); Send(l, t[0], On); Send(l, t[1], On); Send(l, t[1], Off); Run(31);
        // T0 still holds one source and T1's freed one passes to T2, so both sources end up
        // playing.
        Send(l, t[2], On); Run(3); True(a.isPlaying && b.isPlaying);
        Send(l, t[0], Off); Send(l, t[2], Off); Run(31); False(a.isPlaying || b.isPlaying);
    }

    [Fact]
    public void SoundtrackCrossfadesSwitchesStingsReplaysStops()
    {
        AudioSoundtrack st = null; AudioTheme calm = null, war = null; AudioEventListener sting = null; AudioThemeGate gate = null;
        Load(() =>
        {
            sting = Listener("sting", 1, null, 0.1f);
            var go = new GameObject("Soundtrack");
            (st = go.AddComponent<AudioSoundtrack>()).crossfadeTime = 0.5f;
            // Calm loops two 30 s clips, while War plays two one-shot 0.5 s clips with replayDelay
            // 1.
            calm = Theme(go, "Calm", true, 30); war = Theme(go, "War", false, 0.5f);
            // Only a Calm-to-War change uses the sting and the 0.25 s crossfade. Any other change
            // falls back to the soundtrack's 0.5 s crossfadeTime.
            st.transitions = new[] { new AudioThemeTransition { from = calm, to = war, stingerEvent = sting.eventId, crossfadeTime = 0.25f } };
            (gate = new GameObject("Zone").AddComponent<AudioThemeGate>()).audioTheme = calm.audioThemeData; gate.themeIntensity = 2;
        });
        void Go(AudioTheme t_, int i_) => AudioManager.Instance.TriggerThemeEvent(t_ ? t_.audioThemeData : ScriptableObject.CreateInstance<AudioThemeData>(), i_);
        var seen = new List<string>();
        void See(int frames_) { Run(frames_); seen.Add(Playing(sting, calm, war)); }
        // The gate's intensity 2 starts Calm on its second clip, Calm2.
        gate.OnEvent(null); See(30);
        True(st.isPlaying && Src(calm).Max(x_ => x_.volume) == 1);
        var old = Src(calm).Single(x_ => x_.isPlaying);
        // An intensity change starts the new clip on the other source at the same sample position
        // as the old one.
        Go(calm, 1); Equal(old.timeSamples, Src(calm).Single(x_ => x_ != old).timeSamples);
        See(15); See(16); Go(war, 1); See(1); See(15); See(40); See(50); Go(calm, 1); See(1); See(31); Go(null, 1); See(15); See(16); See(90);
        // Expected trace: Calm2; both clips during the 0.5 s intensity fade; Calm1; then sting0,
        // War1 and Calm1 together one frame after switching to War; War1 alone; silence once the
        // 0.5 s War clip ends; War1 again after the wait. Back to Calm there is a shared frame,
        // then Calm1 alone. Switching to unused theme data fades Calm1 out and leaves silence.
        Equal("Calm2|Calm1,Calm2|Calm1|Calm1,sting0,War1|War1||War1|Calm1,War1|Calm1|Calm1||", string.Join("|", seen));
        False(st.isPlaying);
    }

    [Fact]
    public void CatalogueNamesIdsAndThemeDataRowsPerLevel()
    {
        var d = ScriptableObject.CreateInstance<AudioManagerData>();
        d.Add("shot"); AudioData hit = d.Add("hit"); d.Add("amb");
        // A duplicate name returns the existing entry, empty or null names return null, and zap
        // gets id 4 because __Unset__ already holds 0.
        True(d.Add("hit") == hit && d.Add("") == null && d.Add(null) == null && d.Add("zap").id == 4);
        string Ids() => string.Join(" ", d.list.Select(x_ => x_.name + x_.id));
        Equal("__Unset__0 amb3 hit2 shot1 zap4", Ids());
        // The list stays sorted by name, and ids are not reused: after hit (2) is removed, x gets
        // 5.
        d.Remove(hit); d.Add("x"); Equal("__Unset__0 amb3 shot1 x5 zap4", Ids());
        var t = ScriptableObject.CreateInstance<AudioThemeData>();
        var a = t.AddColumn();
        a.rows[0].clips.Add(null);
        // SetLevels(0) leaves the three levels in place, and a column added later gets one row per
        // current level.
        t.SetLevels(3); t.SetLevels(0);
        var b = t.AddColumn();
        True(a.rows.Count == 3 && b.rows.Count == 3 && t.levels == 3);
        // Shrinking to one level keeps the first row together with its clip.
        t.SetLevels(1);
        True(a.rows.Count == 1 && b.rows.Count == 1 && a.rows[0].clips.Count == 1);
        // An out-of-range RemoveColumn changes nothing and returns the column count, 2. Removing
        // column 0 shifts b down to index 0.
        True(t.RemoveColumn(5) == 2 && t.RemoveColumn(0) == 1 && t.GetColumn(0) == b && t.GetColumn(1) == null);
    }

    [Fact]
    public void SpatialFollowsDistanceAndSideReusedSourceKeepsOne()
    {
        AudioEventListener l = null;
        var game = Game(() => l = Spatial());
        Run(5);
        var s = Src(l)[0];
        var drone = At("Drone", -12);
        Sound(l, drone); Run(10);
        // n is the expected factor for a source 12 units left of the player at the origin. The
        // volume is 0.5*(1-n) and the pan is -n, negative meaning left.
        float n = 119f / 375f;
        VolPan(s, (1 - n) / 2, -n);
        Engine.DrawGizmos();
        var g = Gizmos.drawnSpheres.Single();
        // The gizmo sphere sits on the target, its radius is the 12-unit distance, and its colour
        // goes from green to red by n.
        True(g.center == drone.transform.position && Math.Abs(g.radius - 12) < 1e-4f && g.color == Color.Lerp(Color.green, Color.red, n));
        // At 18 units right the sound is quieter and panned right. At 3 units it is at full 0.5
        // and centred. At (4,25) it is silent and unpanned.
        foreach (var m in new[] { (18, 0, 38f / 375f, 299f / 375f), (3, 0, 0.5f, 0), (4, 25, 0, 0) })
        {
            drone.transform.position = V(m.Item1, m.Item2); Run(1); VolPan(s, m.Item3, m.Item4);
        }
        var other = At("Other", -12); Sound(l, other); Run(10);
        // With maxInstances 1, the same source is reused, and its single AudioSourceSpatial now
        // follows Other.
        Same(other.transform, s.GetComponentsInChildren<AudioSourceSpatial>().Single().target);
        // Moving the player to (6,0) puts Other 18 units to its left, which mirrors the (18,0)
        // case with the pan reversed.
        game.player.Teleport(V(6, 0)); Run(1); VolPan(s, 38f / 375f, -299f / 375f);
    }

    [Fact]
    public void DistanceTriggerTogglesThroughDeathAndRespawn()
    {
        var events = new List<string>();
        AudioEventTrigger hum = null, ping = null;
        AudioEventListener hit = null;
        AudioEventTrigger Trigger(string name_, int type_)
        {
            var t = At(name_, 6).AddComponent<AudioEventTrigger>();
            // Each trigger sits at x=6, takes its behaviour from the integer, and registers its
            // own catalogue name with maxRange 8.
            t.behaviour = (AudioEventTrigger.BehaviourType)type_; t.audioData = _data.Add(name_); t.maxRange = 8; return t;
        }
        // The triggers are created in the level callback, so they belong to the loaded level
        // scene.
        var game = Game(() => hit = Spatial(), i_ => { hum = Trigger("Hum", 2); ping = Trigger("Ping", 0); });
        Run(5);
        // Each event is logged as target name, then toggle, then range.y, for example "HumOn8".
        AudioManager.Instance.OnAudioEvent += e_ => events.Add(e_.target.name + e_.toggle + e_.range.y);
        Run(2);
        hum.Activate(); Run(3);
        game.player.Teleport(V(-4, 0)); Run(2); hum.Trigger(); ping.Trigger();
        game.player.Teleport(V(0, 0)); Run(1); ping.Trigger();
        hum.Deactivate(); Run(2); hum.Activate(); Run(1);
        Sound(hit, hum.gameObject); Run(10);
        var s = Src(hit)[0];
        float volume = s.volume;
        True(volume > 0.48f);
        // The player's death must leave the hum source volume untouched. The respawn after the 1 s
        // respawnTime is then checked after 60 more frames.
        game.player.GetComponent<Health>().Damage(1); Run(10);
        True(!game.player && s.volume == volume);
        Run(60); True(game.player);
        Equal("HumOn8 HumOff8 HumOn8 PingOn8 HumOff8 HumOn8 HumOn20 HumOff8 HumOff8", string.Join(" ", events));
    }
}
