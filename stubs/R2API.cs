// Stand-in for R2API: the submodule attribute, and SoundAPI.SoundBanks.Add, which loads a bank file's bytes into the
// Wwise stand-in (a missing file is an error, as it is in the game).
using System;
using System.IO;

namespace R2API
{
    public static class SoundAPI
    {
        public static class SoundBanks
        {
            public static void Add(string bankPath) => AkSoundEngine.banks.Add(File.ReadAllBytes(bankPath));
        }
    }
}

namespace R2API.Utils
{
    public class R2APISubmoduleDependency : Attribute
    {
        public R2APISubmoduleDependency(params string[] submodules)
        {
        }
    }
}
