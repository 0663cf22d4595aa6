using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts that no job of the game calls, each called as its code sets out.
    /// </summary>
    public class PartsTests : GameTest
    {
        /// <summary>
        /// Property names match the CSV header "id,name".
        /// </summary>
        public class Row
        {
            public int id { get; set; }
            public string name { get; set; }
        }

        [Fact]
        public void EventCenterDispatchesToEveryHandlerOfTheNameUntilRemoved()
        {
            List<string> heard = new List<string>();
            Action<object> first = value => heard.Add("first " + value);
            Action<object> second = value => heard.Add("second " + value);
            EventCenter center = new EventCenter();
            center.AddListener("score", first);
            center.AddListener("score", second);
            // This handler never fires: dispatch goes only to handlers of the same name.
            center.AddListener("over", value => heard.Add("over"));

            center.Dispatch("score", 5);
            center.RemoveListener("score", first);
            center.Dispatch("score", 6);

            // Sorted, because the order of handlers within one name is not asserted.
            heard.Sort();
            Assert.Equal(new[] { "first 5", "second 5", "second 6" }, heard);
        }

        [Fact]
        public void ConfigUtilLoadsACsvFromStreamingAssetsAndKeepsIt()
        {
            Start();
            Directory.CreateDirectory(Application.streamingAssetsPath);
            string file = Path.Combine(Application.streamingAssetsPath, "rows-" + Guid.NewGuid().ToString("N") + ".csv");
            // A title line, then the header, then rows with mixed line endings and a blank line;
            // only the two data rows may load.
            File.WriteAllText(file, "rows of the test\r\nid,name\n1,first\r\n\r\n2,second\n");
            List<Row> loaded = null;
            try
            {
                new GameObject("Config").AddComponent<ConfigUtil>();
                ConfigUtil.Instance.LoadConfig<Row>(Path.GetFileName(file), rows => loaded = rows);
                // The load completes only once a frame has run.
                Play("wait 0.1");
            }
            finally
            {
                // Deleted even on failure, so no stray file stays in streaming assets.
                File.Delete(file);
            }

            Assert.Equal(2, loaded.Count);
            // GetConfig takes a position, not an id: index 1 is the second row, id 2.
            Assert.Equal(2, ConfigUtil.GetConfig<Row>(1).id);
            Assert.Equal("second", ConfigUtil.GetConfig<Row>(1).name);
            Assert.Same(loaded, ConfigUtil.GetAllConfig<Row>());
        }

        [Fact]
        public void ResourcesManagerKeepsWhatItLoadsUntilCleared()
        {
            Start();
            new GameObject("Resources").AddComponent<ResourcesManager>();
            Play("wait 0.1");
            ResourcesManager resources = ResourcesManager.Instance;
            List<float> progress = new List<float>();
            AudioClip loaded = null;

            TextAsset terms = resources.Load<TextAsset>("I2Languages");
            Assert.Same(terms, resources.Load<TextAsset>("I2Languages"));
            // A text asset beside the clip comes first at the path.
            string text = Path.Combine(AppContext.BaseDirectory, "Resources", "Audio", "Down.txt");
            File.WriteAllText(text, "not a clip");
            try
            {
                resources.LoadAsyn<AudioClip>("Audio/Down", progress.Add, clip => loaded = clip);
                Play("wait 0.1");
            }
            finally
            {
                File.Delete(text);
            }
            resources.ClearCache();

            // Progress is reported once, as 0.
            Assert.Equal(new[] { 0f }, progress);
            Assert.Equal("Down", loaded.name);
            // After ClearCache the same path loads a new object.
            Assert.NotSame(terms, resources.Load<TextAsset>("I2Languages"));
        }

        [Fact]
        public void CannonCtrlFiresOnAlternateSidesAndReusesFinishedEffects()
        {
            Start();
            GameObject cannons = new GameObject("CannonCtrl");
            GameObject effect = new GameObject("Cannon");
            effect.transform.SetParent(cannons.transform);
            effect.AddComponent<ParticleSystem>();
            cannons.AddComponent<CannonCtrl>();

            int start = Output.GetStringBuilder().Length;
            CannonCtrl.Instance.Init();
            // The second shot comes 1.5 to 2 s after the first.
            Play("wait 2.1");
            // Child 0 is the template effect; the first two shots sit at mirrored x, 380 from the
            // centre.
            Assert.Equal(-cannons.transform.GetChild(1).localPosition.x, cannons.transform.GetChild(2).localPosition.x);
            Assert.Equal(380, Math.Abs(cannons.transform.GetChild(1).localPosition.x));
            Play("wait 8");
            string output = Output.ToString().Substring(start);

            Assert.Contains("> sound Whistling", output);
            Assert.True(output.Split(new[] { "> sound Cannon" }, StringSplitOptions.None).Length - 1 >= 5);
            // The template plus at most three effects, because finished ones are reused rather
            // than added.
            Assert.True(cannons.transform.childCount <= 4);
        }

        [Fact]
        public void DepthLinksSetTheLinkedDepthsWithTheirOffsets()
        {
            Start();
            GameObject go = new GameObject("Panels");
            go.AddComponent<UIPanel>();
            go.AddComponent<UIWidget>();
            UIDepthLink panelLink = go.AddComponent<UIDepthLink>();
            UIWidgetDepthLink widgetLink = go.AddComponent<UIWidgetDepthLink>();
            UIPanel linkedPanel = new GameObject("Linked").AddComponent<UIPanel>();
            UIWidget linkedWidget = new GameObject("Linked").AddComponent<UIWidget>();
            Link(panelLink, "panel", linkedPanel, 2);
            Link(widgetLink, "widget", linkedWidget, -1);

            panelLink.SetDepth(10);
            widgetLink.SetDepth(5);

            // Own depth plus offset: 10 + 2 = 12 and 5 - 1 = 4; the link's own widget keeps 5.
            Assert.Equal(12, linkedPanel.depth);
            Assert.Equal(4, linkedWidget.depth);
            Assert.Equal(5, widgetLink.GetDepth());
        }

        /// <summary>
        /// Fills the serialized offset list as the scene would.
        /// </summary>
        private static void Link(object link, string field, object linked, int offset)
        {
            // DepthOffset and the list field are private, so reflection fills them; the field
            // names "panel", "widget" and "depthOffset" must stay as written.
            Type entryType = link.GetType().GetNestedType("DepthOffset", BindingFlags.NonPublic);
            object entry = Activator.CreateInstance(entryType);
            entryType.GetField(field).SetValue(entry, linked);
            entryType.GetField("depthOffset").SetValue(entry, offset);
            // The list is built as List of the nested type so the field accepts it.
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entryType));
            list.Add(entry);
            link.GetType().GetField("_depthOffsetList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(link, list);
        }
    }
}
