/*
 * Reads the theme XAML files that ResourcesHelper lists for the brand the client runs as,
 * collecting each file's x:Key values, then checks three things. Every key the sources ask for by
 * FindResource, SetResourceReference or Static/DynamicResource markup must exist in those themes
 * or in the asking file's own XAML. The two Color skins must hold the same keys once their theme
 * header is masked. Every IconEnum image must exist on disk. The brand and the file list are
 * scraped from ResourcesHelper.cs by regex, so rewording that file changes what is checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J33: the theme files ResourcesHelper loads, read as XML, define every key the code and the views
    /// look up, and the Black and White skins define the same keys; the images behind IconEnum are
    /// where IconRepository looks for them.
    /// </summary>
    public class J33_ThemeKeysTests
    {
        /// <summary>
        /// The XAML language namespace, needed to read x:Key attributes.
        /// </summary>
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        static string Root()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory ends with a separator, and GetDirectoryName of "a/b/" is "a/b", so
            // without the trim the walk would never climb.
            while (!File.Exists(Path.Combine(dir, "ElviLor.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        static string Themes => Path.Combine(Root(), "007_ElviLorPresentationControls", "src", "Resources", "Themes");

        static string Helper => File.ReadAllText(Path.Combine(Themes, "ResourcesHelper.cs"));

        /// <summary>The files ResourcesHelper loads, from the brand folder of the product the client runs as.</summary>
        static Dictionary<string, HashSet<string>> LoadedKeys()
        {
            var software = ClientConfig.ClientSoftware.ToString();
            // A "case Software.X: return Prefix + "Y/"" line yields Y when ClientSoftware is X;
            // with no matching case, the default branch's folder is used.
            var brand = Regex.Matches(Helper, @"case Software\.(\w+):\s*return Prefix \+ ""(\w+)/""").Cast<Match>()
                .Where(m => m.Groups[1].Value == software).Select(m => m.Groups[2].Value)
                .DefaultIfEmpty(Regex.Match(Helper, @"default:\s*return Prefix \+ ""(\w+)/""").Groups[1].Value).First();
            // Each quoted Default/Black/White path becomes one entry; a path quoted twice makes
            // ToDictionary throw.
            return Regex.Matches(Helper, @"""((?:Default|Black|White)/\w+\.xaml)""").Cast<Match>()
                .Select(m => m.Groups[1].Value)
                .ToDictionary(p => p, p => Keys(Path.Combine(Themes, brand, p)));
        }

        static HashSet<string> Keys(string xaml)
        {
            // Keys are gathered at any depth; elements without x:Key are dropped.
            return new HashSet<string>(XDocument.Load(xaml).Root.Descendants()
                .Select(e => (string)e.Attribute(X + "Key")).Where(k => k != null));
        }

        static IEnumerable<string> Sources(string pattern)
        {
            // Only top-level folders named "0…" are searched, and each must contain a src folder
            // or GetFiles throws.
            return Directory.GetDirectories(Root(), "0*")
                .SelectMany(d => Directory.GetFiles(Path.Combine(d, "src"), pattern, SearchOption.AllDirectories));
        }

        [Fact]
        public void J33_EveryLookedUpKeyIsDefinedInTheLoadedThemes()
        {
            var loaded = LoadedKeys();
            // Pins the number of theme files, so a dropped or added entry in the helper fails
            // here.
            Assert.Equal(15, loaded.Count);
            var theme = new HashSet<string>(loaded.Values.SelectMany(k => k));
            var missing = new List<string>();

            foreach (var cs in Sources("*.cs"))
            {
                var text = File.ReadAllText(cs);
                // Only literal keys in quotes are seen; for SetResourceReference, every quoted
                // word inside the call's parentheses counts.
                var keys = Regex.Matches(text, @"FindResource\(\s*""(\w+)""\s*\)").Cast<Match>().Select(m => m.Groups[1].Value)
                    .Concat(Regex.Matches(text, @"SetResourceReference\(([^;]*)\)\s*;").Cast<Match>()
                        .SelectMany(m => Regex.Matches(m.Groups[1].Value, @"""(\w+)""").Cast<Match>().Select(n => n.Groups[1].Value)));
                // "View.xaml.cs" maps to "View.xaml", and "Foo.cs" maps to "Foo.xaml".
                var xaml = Regex.Replace(cs, @"(\.xaml|\.xml)?\.cs$", ".xaml");
                var local = File.Exists(xaml) ? Keys(xaml) : new HashSet<string>();
                missing.AddRange(keys.Where(k => !theme.Contains(k) && !local.Contains(k)).Select(k => Path.GetFileName(cs) + ": " + k));
            }

            foreach (var xaml in Sources("*.xaml"))
            {
                var local = Keys(xaml);
                // Only a bare one-word key after the markup extension name is matched.
                missing.AddRange(Regex.Matches(File.ReadAllText(xaml), @"\{(?:Static|Dynamic)Resource (\w+)\}").Cast<Match>()
                    .Select(m => m.Groups[1].Value)
                    .Where(k => !theme.Contains(k) && !local.Contains(k)).Select(k => Path.GetFileName(xaml) + ": " + k));
            }

            Assert.Empty(missing);
        }

        [Fact]
        public void J33_BlackAndWhiteSkinsDefineTheSameKeysAndTheirStoryboards()
        {
            var loaded = LoadedKeys();
            // Storyboards are looked up as "<theme header>-<name>" with the names StoryBoardHelperBase is built with.
            var boards = Regex.Matches(File.ReadAllText(Path.Combine(Root(), "007_ElviLorPresentationControls", "src", "Common", "StoryBoard", "NavigationNowPriceHelper.cs")),
                @"new StoryBoardHelperBase\(""(\w+)"", ""(\w+)""\)").Cast<Match>()
                .SelectMany(m => new[] { m.Groups[1].Value, m.Groups[2].Value }).ToList();
            Assert.Equal(4, boards.Count);

            // Each skin file's own keys, its theme header replaced by "*".
            var skins = Regex.Matches(Helper, @"SkinEnum\.(\w+),\s*""(\w+/Color\.xaml)""").Cast<Match>().Select(m =>
            {
                // The header is the skin's theme header plus "-", so "H-Key" becomes "*-Key" and
                // the two skins compare equal.
                var header = ClientConfig.GetThemeHeader((int)Enum.Parse(typeof(SkinEnum), m.Groups[1].Value)) + "-";
                return loaded[m.Groups[2].Value].Select(k => k.StartsWith(header) ? "*-" + k.Substring(header.Length) : k).OrderBy(k => k).ToList();
            }).ToList();
            Assert.Equal(2, skins.Count);
            // The sorted lists are compared element by element, so a key in only one skin fails
            // here.
            Assert.Equal(skins[0], skins[1]);
            Assert.All(boards, b => Assert.Contains("*-" + b, skins[0]));
        }

        [Fact]
        public void J33_EveryIconIsInTheProgramFolder()
        {
            IconRepository.Initialize(null);
            // Every enum value except None must resolve to an existing file; the list holds the
            // paths that are missing.
            var missing = Enum.GetValues(typeof(IconEnum)).Cast<IconEnum>().Where(i => i != IconEnum.None)
                .Select(IconRepository.GetIconImage).Where(p => !File.Exists(p)).ToList();
            Assert.Empty(missing);
        }
    }
}
