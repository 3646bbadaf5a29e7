/*
 * Converts Chinese text to pinyin using a small built-in table, and provides helpers for matching
 * search text against contract names. The table string is split once into a character-to-syllable
 * dictionary when the class is first used. GetFullPinyin and GetFirstPinyin look up every
 * character there. The remaining methods are independent string helpers for cutting names and
 * codes and for scoring similarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// 汉字转拼音与搜索匹配帮助类
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// 拼音表（数据）：合约品种、交易所与期货公司名称中用到的汉字，按读音分组。
        /// 表中没有的汉字按原字输出。
        /// </summary>
        private const string PinyinTable =
            "an:安按;ba:钯;bai:白百;ban:板半;bao:宝保;bei:北倍;ben:苯;bing:丙;bo:玻铂波博;bu:不部;" +
            "cai:材菜财;cang:仓;chang:长昌常;cheng:成城诚;chi:持;chong:重;chuan:川;chuang:创;chun:醇纯春;" +
            "da:大达;dan:蛋单;dao:稻道;de:德;di:低迪;dian:淀电;ding:丁鼎;dong:动东;dou:豆;du:都;duan:短;dui:对;duo:多;" +
            "er:二尔;fa:发;fang:方;fen:粉份;feng:风丰锋峰;fu:福富复;gang:钢港;ge:格;gong:工公;gu:股谷;guan:冠;guang:光广;" +
            "gui:硅贵;guo:国果;hai:海;han:汉;hang:行航杭;hao:号;he:合河和禾;heng:恒;hong:红宏弘鸿;hu:沪湖;hua:化花华;" +
            "huan:环;huang:黄;hui:汇辉徽惠;huo:货;ji:鸡际集吉基;jia:甲家嘉佳;jian:碱建健;jiang:浆江;jiao:胶焦交;" +
            "jie:捷杰;jin:金津锦晋;jing:粳晶京经;jiu:九久;ju:聚;juan:卷;jun:君;ke:科;kuang:矿;li:沥璃力利锂理立;" +
            "lian:连联;liang:粮良;liao:料;lin:林;liu:硫;lu:鲁路;luo:螺;lv:铝榈氯绿;mai:麦迈;mei:煤美镁;men:门;meng:锰;" +
            "mi:米;mian:棉;min:民;nan:南;neng:能;nian:年;nie:镍;ning:宁;niao:尿;ou:欧;pai:排;pan:盘;pian:片;ping:苹瓶平;" +
            "po:粕;pu:普浦;qi:期气齐;qian:铅;qiang:强;qing:青庆;qiu:球;quan:券权全;ran:燃;re:热;ren:任;rong:融荣;rui:瑞;" +
            "san:三;sha:纱沙;shan:山;shang:上商;shao:烧;shen:深申;sheng:生盛;shi:石十市实;shou:首;shu:数;si:司四;su:素苏;" +
            "suan:酸;suo:所;tai:泰太;tan:炭碳;tang:糖;te:特;tian:天;tie:铁;tong:铜通同;tou:投;wan:晚万;wei:维;wen:纹;" +
            "wu:五武物;xi:锡烯西;xian:线纤籼现限先;xiang:橡箱;xin:锌信新鑫;xing:兴;xiu:锈;xu:续;ya:雅亚;yang:氧阳;" +
            "ye:液业夜;yi:一乙易益;yin:银;ying:英盈;yong:永;you:油有;yu:玉宇;yuan:原源元远;yue:越;yun:运;ze:责;" +
            "zao:早枣;zhai:债;zhao:招;zhe:浙;zhen:圳;zheng:证郑正;zhi:指纸;zhong:中;zhou:州洲;zhu:猪主;zi:籽资;zong:棕综";

        /// <summary>
        /// Filled once by LoadTable when the type initializes, before any method reads it.
        /// </summary>
        private static readonly Dictionary<char, string> Pinyins = LoadTable();

        private static Dictionary<char, string> LoadTable()
        {
            var table = new Dictionary<char, string>();
            // Each group has the form syllable:characters; a character listed under two groups
            // keeps the later syllable, because the indexer overwrites the earlier one.
            foreach (var group in PinyinTable.Split(';'))
            {
                var parts = group.Split(':');
                foreach (var c in parts[1])
                {
                    table[c] = parts[0];
                }
            }
            return table;
        }

        private static string CharPinyin(char c)
        {
            string pinyin;
            // Characters not in the table, including Latin letters of either case and digits, come
            // back as themselves, so the output is lowercase only where the input was.
            return Pinyins.TryGetValue(c, out pinyin) ? pinyin : c.ToString();
        }

        /// <summary>
        /// 全拼（小写），非汉字原样保留，如 "螺纹钢2405" 为 "luowengang2405"
        /// </summary>
        public static string GetFullPinyin(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            var sb = new StringBuilder();
            foreach (var c in text)
            {
                sb.Append(CharPinyin(c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 首字母（小写），非汉字原样保留，如 "螺纹钢2405" 为 "lwg2405"
        /// </summary>
        public static string GetFirstPinyin(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            var sb = new StringBuilder();
            foreach (var c in text)
            {
                // Index 0 is always present and gives the syllable's first letter, e.g. 螺 → luo →
                // l, while a character outside the table such as 2 stays 2.
                sb.Append(CharPinyin(c)[0]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 全拼
        /// </summary>
        public static string ConvertToPinYin(string text)
        {
            return GetFullPinyin(text);
        }

        /// <summary>
        /// 首字母
        /// </summary>
        public static string GetChineseSpell(string text)
        {
            return GetFirstPinyin(text);
        }

        /// <summary>
        /// 全拼与首字母
        /// </summary>
        public static void GetPinyin(string text, out string fullPinyin, out string firstPinyin)
        {
            fullPinyin = GetFullPinyin(text);
            firstPinyin = GetFirstPinyin(text);
        }

        /// <summary>
        /// 开头数字之前的部分（汉字名称或字母代码），如 "螺纹钢2405" 为 "螺纹钢"、"rb2405" 为 "rb"；
        /// 以数字开头时为空串
        /// </summary>
        public static string GetStartChar(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // Trims first so leading spaces do not count, stops at the first digit, then trims
            // again: " IF 2405" gives "IF"; letters after a digit are dropped.
            return new string(text.Trim().TakeWhile(c => !char.IsDigit(c)).ToArray()).Trim();
        }

        /// <summary>
        /// 第一个字符，空白时为空串
        /// </summary>
        public static string GetFirstChar(string text)
        {
            // Whitespace-only text counts as empty.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim()))
            {
                return string.Empty;
            }
            return text.Trim().Substring(0, 1);
        }

        /// <summary>
        /// 末尾的整数，如 "rb2405" 为 2405；没有时为 0
        /// </summary>
        public static int GetLastInt(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            // Reversing, taking digits and reversing back keeps only the trailing run: "rb2405 "
            // trims to "rb2405" and yields "2405". A run too long for int fails TryParse and gives
            // 0, as does text ending in a letter.
            var digits = new string(text.Trim().Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            int value;
            return int.TryParse(digits, out value) ? value : 0;
        }

        /// <summary>
        /// 两个字符串的相似度 0..1：1 减去编辑距离与较长者长度之比；任一为空时为 0
        /// </summary>
        public static double CalcMatchDegree(string text1, string text2, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(text1) || string.IsNullOrEmpty(text2))
            {
                return 0;
            }
            if (ignoreCase)
            {
                text1 = text1.ToUpperInvariant();
                text2 = text2.ToUpperInvariant();
            }
            // Two rows of the Levenshtein table replace the full matrix: previous holds row i-1
            // and current is filled for row i, so memory grows only with the length of text2.
            var previous = new int[text2.Length + 1];
            var current = new int[text2.Length + 1];
            for (int j = 0; j <= text2.Length; j++)
            {
                previous[j] = j;
            }
            for (int i = 1; i <= text1.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= text2.Length; j++)
                {
                    int cost = text1[i - 1] == text2[j - 1] ? 0 : 1;
                    // Takes the minimum of insertion, deletion and substitution, where
                    // substitution is free when the characters match.
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                // After the swap, previous holds the row just finished, which is why the result
                // reads previous and not current.
                var swap = previous;
                previous = current;
                current = swap;
            }
            // Example: "rb" and "rbk" have distance 1 and longer length 3, giving 1 - 1/3 ≈ 0.667;
            // identical strings give 1.
            return 1d - (double)previous[text2.Length] / Math.Max(text1.Length, text2.Length);
        }
    }
}
