/*
 * Ranks contracts against typed search text and keeps a candidate list for each search type in
 * MemoryCache. UpDateContractList fetches futures contracts and A-share stock info. Init then
 * stores them in DataCache, removes every cached search list and rebuilds the trade and quote
 * lists. Search loads the cached list for its search type, may scan contract-name pinyin, scores
 * every candidate with CalcMatchDegree and returns exact symbol or name hits at once; otherwise it
 * narrows the ranked list with FilterAfterSearch and merges it with the pinyin hits. Futures
 * scores add a name/code ladder to a contract-number closeness term, and A-share scores mix
 * name-pinyin and symbol similarity.
 */
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;

namespace ElviLor.Presentation.Controls.Common
{
    public class ContractSearch
    {
        /// <summary>
        /// Cache keys are this prefix, a hyphen and the integer value of the search type, so Init
        /// and GetSearchDataSource must build them the same way.
        /// </summary>
        private static readonly string prefixKey = "Serach";
        /// <summary>
        /// Matches any run of characters other than ASCII letters and CR/LF, so a failed match
        /// means the input holds letters only.
        /// </summary>
        private static readonly Regex pinyinReg = new Regex(@"[^a-zA-Z\r\n]+");
        /// <summary>
        /// Succeeds when the input ends with a run of CJK ideographs in the range 一 to 龥.
        /// </summary>
        private static readonly Regex chinseReg = new Regex(@"[一-龥]+$");

        /// <summary>
        /// Set only through the constructor or SerachSource; the static search members read from
        /// the memory cache, not from this field.
        /// </summary>
        private IEnumerable<ContractInfo> _searchSource;

        public IEnumerable<ContractInfo> SerachSource
        {
            get { return _searchSource; }
            set { _searchSource = value; }
        }

        /// <summary>
        /// 更新本地合约列表接口
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool UpDateContractList(out string error)
        {
            // Starts as success; each failure branch below overwrites both status and error.
            var status = true;
            error = "更新成功！";

            var reslut = CommunicationFactory.TradeContractModel();
            if (reslut == null)
            {
                error = "请求搜索期货合约列表返回为 null";
                status = false;
            }
            else
            {
                if (reslut.ErrorNo != 0)
                {
                    error = "请求搜索期货合约列表返回为空:" + reslut.ErrorInfo;
                    status = false;
                }
            }

            // Loading depends only on the response being non-null, so with a nonzero ErrorNo the
            // lists still go to Init while the method returns false.
            if (reslut!=null)
            {
                // The A-share list is fetched on every update and handed to Init as its second
                // argument.
                Init(new ConcurrentBag<ContractInfo>(reslut.ContractInfo), AStockApi.GetAllAStockInfo().ContractInfo);
            }
            return status;
        }

        public static void Init(ConcurrentBag<ContractInfo> contrcts, List<AStockInfo> infos=null)
        {
            // Replaces the futures list in DataCache outright; when infos is null the previous
            // A-share list stays as it was.
            DataCache.TradeContractList = contrcts;

            if ((infos != null))
            {
                // Each A-share record becomes a ContractInfo on the AStock board, with Market
                // copied into DetailCategory and IsIndex choosing Index or Stock as ContractType.
                DataCache.AStockContractInfos = new ConcurrentBag<ContractInfo>(infos.Select(x => new ContractInfo(BoardCategory.AStock)
                {
                    ContractId = x.ContractId,
                    Symbol = x.Symbol,
                    Type = "股票",
                    ContractName = x.ContractName,
                    Exchange = x.Exchange,
                    DetailCategory = x.Market,
                    ContractType = x.IsIndex ? ContractTypeEnum.Index : ContractTypeEnum.Stock
                }));
            }

            // Drops every search type's cached list, then fills the cache for both search types
            // from the new contract lists.
            foreach (SerachEnum serachEnum in Enum.GetValues(typeof(SerachEnum)))
            {
                MemoryCache.Default.Remove(string.Format("{0}-{1}", prefixKey, (int)serachEnum));
            }
            // Only the trade and quote lists are rebuilt right away; any other search type is
            // rebuilt from the factory on its first Search.
            GetSearchDataSource(SerachEnum.SerachTrade);
            GetSearchDataSource(SerachEnum.SerarchQuote);
        }

        public ContractSearch(IEnumerable<ContractInfo> source)
        {
            SerachSource = source;
        }

        /// <summary>
        /// 获取字符串中的数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string GetNumerInStr(string str)
        {
            // Removes every non-digit, so "ab12c3" gives "123"; null or empty input is returned
            // unchanged.
            if (!string.IsNullOrEmpty(str))
            {
                return Regex.Replace(str, @"[^0-9]+", "");
            }

            return str;
        }

        /// <summary>
        /// 搜索匹配
        /// </summary>
        /// <param name="userInput"></param>
        /// <param name="serachEnum"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<ContractInfo> Search(string userInput, SerachEnum serachEnum = SerachEnum.Dividend, int count = 20)
        {
            // Blank input or a non-positive count yields null rather than an empty list, so
            // callers must check for null.
            if (string.IsNullOrWhiteSpace(userInput) || count <= 0)
            {
                return null;
            }

            // Comes from MemoryCache, or is built and cached for four hours on a miss.
            var dataSource = GetSearchDataSource(serachEnum);
            if (dataSource == null)
            {
                Logger.WriteLineError("Serach is null");
                return null;
            }

            var serachResult = new List<ContractInfo>();
            // The name scan runs when the input is letters only or ends in Chinese characters;
            // mixed input, such as letters with digits, skips it.
            if (!pinyinReg.Match(userInput).Success || chinseReg.Match(userInput).Success)
            {
                using (var p = new Performance("Match "))
                {
                    foreach (var x in dataSource)
                    {
                        // A contract is kept when its lowercased name pinyin starts with the input
                        // or its name contains the input; the Contains test runs first, so
                        // Substring never reads past the end of the pinyin.
                        var pinyin = StringUtil.GetChineseSpell(x.ContractDetail.ContractName).ToLower();
                        if (pinyin.Contains(userInput) && pinyin.Substring(0, userInput.Length) == userInput
                            || x.ContractDetail.ContractName.Contains(userInput))
                        {
                            serachResult.Add(x.ContractDetail);
                        }
                    }
                }
            }

            // The pinyin forms of the input's start character are computed once here and reused
            // for every candidate's score.
            string fistSerachKey = StringUtil.GetStartChar(userInput);
            StringUtil.GetPinyin(fistSerachKey, out string iPinyin, out string iFirstPinyin);

            // Every candidate is scored and sorted from highest to lowest, then reduced to
            // distinct contracts by ContractInfoComparer, which keeps the first and best-scored
            // copy.
            var firstMatch = dataSource.OrderByDescending(o => CalcMatchDegree(userInput, iPinyin, iFirstPinyin, o)).Select(s => s.ContractDetail).Distinct(ContractInfoComparer.Instance).ToList();

            // An exact symbol or name match returns only the exact matches, ignoring count and the
            // pinyin hits.
            if (firstMatch.Any(x=>x.Symbol==userInput|| x.ContractName == userInput))
                return firstMatch.Where(x => x.Symbol == userInput || x.ContractName == userInput).ToList();

           
            var secondMatch = FilterAfterSearch(userInput, firstMatch);
            // Pinyin hits come first, and Union drops items that are equal under ContractInfo's
            // default equality before Take applies the limit; with count 20 and 5 distinct pinyin
            // hits, 15 places remain.
            var qResult = serachResult.Union(secondMatch).Take(count).ToList();
            return qResult;
        }

        /// <summary>
        /// 对首次搜索的结果进行过滤筛选
        /// </summary>
        /// <param name="userInput"></param>
        /// <param name="serachResult"></param>
        /// <returns></returns>
        private static List<ContractInfo> FilterAfterSearch(string userInput, List<ContractInfo> serachResult)
        {
            // Digits pulled from the input, so "rb10" gives "10", serve as the first narrowing
            // key.
            var num = GetNumerInStr(userInput);

            // Without digits, result is the caller's list itself, so the Clear below empties that
            // list too.
            var result = serachResult;

            if (serachResult != null && serachResult.Count > 0)
            {
                if (!string.IsNullOrEmpty(num))
                {
                    result = serachResult.FindAll(x => x.Symbol.ToString().Contains(num) || x.ContractName.Contains(num));
                }

                // The exact-match lookup uses the unfiltered list, so an exact match survives even
                // if the digit filter dropped it.
                var equal = serachResult.FirstOrDefault(x => x.Symbol.ToString() == userInput || x.ContractName == userInput);
                if (equal != null)
                {
                    result.Clear();
                    result.Add(equal);
                }

                // The final filter keeps a symbol that contains the input ignoring case, or a name
                // that contains it as typed; "rb10" keeps the symbol "RB1010".
                return result.FindAll(x => x.Symbol.ToString().ToLower().Contains(userInput.ToLower()) || x.ContractName.Contains(userInput));
            }

            return result;
        }

        /// <summary>
        /// 获取查询用的数据源
        /// </summary>
        /// <param name="serachEnum"></param>
        /// <returns></returns>
        private static IEnumerable<SearchSourceModel> GetSearchDataSource(SerachEnum serachEnum)
        {
            var key = string.Format("{0}-{1}", prefixKey, (int)serachEnum);

            if (MemoryCache.Default.Contains(key))
            {
                // Read with as, so a cached value of another type yields null, which Search logs
                // and treats as no data.
                return MemoryCache.Default[key] as IEnumerable<SearchSourceModel>;
            }

            // Each contract from the search-type filter is wrapped in a SearchSourceModel; ToList
            // runs the query once, so the cache holds a fixed list and does not re-run the
            // factory.
            var source = SerachFilterFactory.Creator(serachEnum).Serach().Select(s => new SearchSourceModel { ContractDetail = s });
            var result = source.ToList();

            // Expiry is absolute, four hours from now; Init removes the entry sooner when the
            // contract lists are updated.
            MemoryCache.Default.Set(key, result, DateTime.Now.AddHours(4));    // 设置有效时间 4小时

            return result;
        }

        /// <summary>
        /// 计算匹配权重
        /// </summary>
        /// <param name="userInput"></param>
        /// <param name="iPinyin"></param>
        /// <param name="iFirstPinyin"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private static double CalcMatchDegree(string userInput, string iPinyin, string iFirstPinyin, SearchSourceModel model)
        {

            // Blank input or a null model scores 0, placing such entries last.
            if (string.IsNullOrWhiteSpace(userInput) || model == null)
            {
                return 0;
            }

            var data = model.ContractDetail;

            // A case-insensitive symbol match scores a flat 100 regardless of board.
            if (data.Symbol.ToUpper() == userInput.ToUpper())
            {
                return 100;
            }

            if (data.BoardCategory == BoardCategory.Future)
            {
                // Futures add the integer code/name score to the contract-number closeness.
                int codeMatchDegree = CalcCodeMatchDegree(userInput, iPinyin, iFirstPinyin, model);
                double timeMatchDegree = CalcTimeMatchDegree(userInput, model);

                return codeMatchDegree + timeMatchDegree;
            }

            if (data.BoardCategory == BoardCategory.AStock)
            {
                var fullPinyin = model.NameFullPinyin; // 完整拼音
                // The full-pinyin and initial-letter similarities are each scaled by 80.
                var pinyinDegree = StringUtil.CalcMatchDegree(fullPinyin, iPinyin, true) * 100 * 0.8;

                var firstpinyin = model.NameFirstPinyin; // 首字母拼音
                var firstPinyinDegree = StringUtil.CalcMatchDegree(firstpinyin, iFirstPinyin, true) * 100 * 0.8;

                // Their sum is clamped to 0–80, so similarities of 0.6 and 0.5 give 48 + 40 = 88,
                // cut to 80.
                var nameDegree = Math.Max(Math.Min(pinyinDegree + firstPinyinDegree, 80), 0);

                // Symbol similarity carries a weight of 20 on top of the name part.
                var symbolDegree = StringUtil.CalcMatchDegree(data.Symbol, userInput, true) * 100 * 0.2;

                return nameDegree + symbolDegree;
            }

            // Other boards score 0 and sort to the end.
            return 0;
        }

        private static int CalcCodeMatchDegree(string userInput, string iPinyin, string iFirstPinyin, SearchSourceModel model)
        {
            var data = model.ContractDetail;
            if (data == null)
            {
                return 0;
            }

            var result = 0;
            var flag = 0;

            var fistSerachKey = StringUtil.GetStartChar(userInput); // 第一个汉字
            // When GetStartChar yields nothing, the score is docked 10 and the input's first
            // character is used instead; if that is blank too, the score is 0.
            if (string.IsNullOrWhiteSpace(fistSerachKey))
            {
                flag += 10;
                // 如果用户第一个搜索不是汉字，获取第一个字符
                fistSerachKey = StringUtil.GetFirstChar(userInput);
                if (string.IsNullOrWhiteSpace(fistSerachKey))
                {
                    return 0;
                }
            }

            // The ladder below gives fixed scores from 80 down to 71 in order of closeness, and
            // the first test that passes wins.
            if (fistSerachKey == data.ContractName)
            {
                result = 80;
            }
            else
            {
                var contractSymbolFirstChar = StringUtil.GetStartChar(data.Symbol); // 合约附属代码第一个汉字
                if (string.IsNullOrWhiteSpace(contractSymbolFirstChar))
                {
                    // A symbol whose GetStartChar result is blank scores 0 outright, before any
                    // pinyin test.
                    return 0;
                }

                if (fistSerachKey.ToUpper() == contractSymbolFirstChar.ToUpper())
                {
                    result = 80;
                }
                else
                {
                    var fullPinyin = model.NameFullPinyin;
                    if (fullPinyin.ToUpper() == iPinyin.ToUpper())
                    {
                        result = 79;
                    }
                    else
                    {
                        var firstPinyin = model.NameFirstPinyin;
                        if (firstPinyin.ToUpper() == iFirstPinyin.ToUpper())
                        {
                            result = 78;
                        }
                        else if (data.ContractName.Contains(fistSerachKey))
                        {
                            result = 77;
                        }
                        else if (contractSymbolFirstChar.ToUpper().Contains(fistSerachKey.ToUpper()))
                        {
                            result = 76;
                        }
                        else if (firstPinyin.ToUpper().Contains(iFirstPinyin.ToUpper()))
                        {
                            result = 75;
                        }
                        else if (iFirstPinyin.ToUpper().Contains(firstPinyin.ToUpper()))
                        {
                            result = 74;
                        }
                        else if (fistSerachKey.Contains(data.ContractName))
                        {
                            result = 73;
                        }
                        else if (iPinyin.ToUpper().Contains(fullPinyin.ToUpper()))
                        {
                            result = 72;
                        }
                        else if (fullPinyin.ToUpper().Contains(iPinyin.ToUpper()))
                        {
                            result = 71;
                        }
                        else
                        {
                            var matech1 = StringUtil.CalcMatchDegree(fistSerachKey, data.ContractName, true);
                            var matech2 = StringUtil.CalcMatchDegree(fistSerachKey, contractSymbolFirstChar, true) / 2;
                            var matech3 = StringUtil.CalcMatchDegree(iPinyin, fullPinyin, true) / 5;
                            var matech4 = StringUtil.CalcMatchDegree(iFirstPinyin, firstPinyin, true) / 2;
                            var tempResult = Math.Max(matech1, matech2);
                            tempResult = Math.Max(tempResult, matech3);
                            tempResult = Math.Max(tempResult, matech4);
                            // As a fallback, the best of four similarities is taken, with the
                            // symbol and initials ones halved and full pinyin divided by 5; it is
                            // then multiplied by 70 and rounded, so 0.5 gives 35.
                            result = Convert.ToInt32(Math.Round(tempResult * 70d));
                        }
                    }
                }
            }

            // Subtracts the 10-point penalty without going below 0, so 77 becomes 67.
            return Math.Max(result - flag, 0);
        }

        /// <summary>
        /// 计算时间匹配度
        /// </summary>
        /// <param name="userInput"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private static double CalcTimeMatchDegree(string userInput, SearchSourceModel model)
        {
            var data = model.ContractDetail;
            if (data == null)
            {
                return 0;
            }

            // The trailing numbers of symbol and name are each scored, 0 counting as no number,
            // and the larger score is returned.
            var contractSymbolTime = StringUtil.GetLastInt(data.Symbol);
            var matchDegreeOne = CalcTimeMatchDegree(userInput, contractSymbolTime);
            // A missing number contributes 0 rather than the base weight.
            if (contractSymbolTime == 0)
            {
                matchDegreeOne = 0;
            }

            var contractNameTimeStr = StringUtil.GetLastInt(data.ContractName);
            var matchDegreeTwo = CalcTimeMatchDegree(userInput, contractNameTimeStr);
            if (contractNameTimeStr == 0)
            {
                matchDegreeTwo = 0;
            }

            return Math.Max(matchDegreeOne, matchDegreeTwo);
        }

        /// <summary>
        /// 计算时间匹配度
        /// </summary>
        /// <param name="userInput"></param>
        /// <param name="yyMM"></param>
        /// <returns></returns>
        private static double CalcTimeMatchDegree(string userInput, int yyMM)
        {
            // The current year and month form a yyMM integer; baseWeight is 1 − |now − contract| /
            // now, which falls as the contract number moves away from now and drops below 0 far
            // away.
            var sysTime = DateTime.Now.ToString("yyMM").ToInt();
            var baseWeight = (1d - Math.Abs(sysTime - yyMM) / (double)sysTime);

            var userInputTime = StringUtil.GetLastInt(userInput);
            // With no number in the input, only the base weight counts.
            if (userInputTime == 0)
            {
                return baseWeight;
            }

            if (userInputTime == yyMM)
            {
                // An exact number match gets the top time score of 20.
                return 20;
            }

            // A prefix match, such as input 12 against number 1234, scores 10 plus the base
            // weight.
            if (yyMM.ToString().StartsWith(userInputTime.ToString()))
            {
                return 10 + baseWeight;
            }

            // Otherwise the score reaches up to 19 by relative closeness, so 900 against 1200
            // gives 19 × (1 − 300/1200) = 14.25, plus the base weight.
            return 19 * (1d - Math.Abs(yyMM - userInputTime) / (double)Math.Max(yyMM, userInputTime)) + baseWeight;
        }
    }
}
