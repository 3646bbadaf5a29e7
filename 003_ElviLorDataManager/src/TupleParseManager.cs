/*
 * Maps a result-kind enum plus a raw HTTP response (an IHttpResultInfo or a JSON string) to a
 * TupleDataModel or LstTupleDataModel holding tuples of strings. The static constructor stores one
 * parse method per supported type combination in that combination's Parser field, so callers pick
 * a parser through the generic arguments alone. Each parser first copies an error code and error
 * text out of the JSON, falling back to defaults when keys are missing. It fills the data tuples
 * only when that code is 0. On any other code, the caller gets a model carrying just the error
 * fields.
 */
using System;
using System.Collections.Generic;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager
{
  /// <summary>
  /// The generic arguments are read as model type T, input type TMark, and enum key TResult,
  /// matching the delegate's parameter order (TResult, TMark) and its return type T.
  /// </summary>
  public static class TupleParseManager<T, TMark, TResult>
  {
    /// <summary>
    /// Stays null for any type combination the static constructor does not assign. A call on such a
    /// combination then fails with a null delegate.
    /// </summary>
    public static Func<TResult, TMark, T> Parser; 

    /// <summary>
    /// Initializes the <see cref="TupleParseManager&lt;T, TMark, TResult&gt;"/> class.
    /// </summary>
    static TupleParseManager()
    {
       // Each closed generic type runs this constructor the first time it is accessed. Reading
       // Parser on any of these three combinations therefore assigns all three before the value is
       // returned.
       TupleParseManager<TupleDataModel,IHttpResultInfo,Infrastructure.Enums.TupleDataModelEnum>
        .Parser = ParseTupleDataModel;

       TupleParseManager<TupleDataModel, string, Infrastructure.Enums.TupleDataModelEnum>
        .Parser = ParseTupeDataModel;

       // The list variant keys on LstTupleDataModelEnum and only accepts an IHttpResultInfo, not a
       // raw string.
       TupleParseManager<LstTupleDataModel, IHttpResultInfo, Infrastructure.Enums.LstTupleDataModelEnum>
        .Parser = ParseLstTupleDataModel;
    }

    // ReSharper disable InconsistentNaming
    /// <summary>
    /// Parses the List&lt;Tuple&gt; data model.
    /// </summary>
    /// <param name="dataEnum">The data enum.</param>
    /// <param name="result">The result.</param>
    /// <returns>LstTupleDataModel by Data enum.</returns>
    private static LstTupleDataModel ParseLstTupleDataModel(Infrastructure.Enums.LstTupleDataModelEnum dataEnum, IHttpResultInfo result)
    {
      // Stays null for enum values that no case handles, so callers must expect a null model.
      LstTupleDataModel model = null;
      // Every case hands only the JSON body to a public Get…Model method, which reads the error
      // code and message itself.
      switch (dataEnum)
      {
        case Infrastructure.Enums.LstTupleDataModelEnum.ArbitrageCommand:
          model = GetArbitrateCommandModel(result.JsonResponse);
          break;
        case Infrastructure.Enums.LstTupleDataModelEnum.ArbitrageStatistics:
          model = GetArbitrateStatisticsModel(result.JsonResponse);
          break;
        case Infrastructure.Enums.LstTupleDataModelEnum.PosBillLeftGridData:
          model = GetPosBillLeftDataModel(result.JsonResponse);
          break;
        case Infrastructure.Enums.LstTupleDataModelEnum.PosBillRightGridData:
          model = GetPosBillRightDataModel(result.JsonResponse);
          break;
        case Infrastructure.Enums.LstTupleDataModelEnum.TransactionFenJiaData:
          model = GetTransactionFenJiaDataModel(result.JsonResponse);
          break;
        case Infrastructure.Enums.LstTupleDataModelEnum.TransactionCountData:
          model = GetTransactionCountDataModel(result.JsonResponse);
          break;
      }
      return model;
    }

    /// <summary>
    /// Parses the tupe data model.
    /// </summary>
    /// <param name="dataEnum">The data enum.</param>
    /// <param name="responseStr">文本.</param>
    /// <returns>TupleDataModel by Data enum.</returns>
    public static TupleDataModel ParseTupeDataModel(Infrastructure.Enums.TupleDataModelEnum dataEnum, string responseStr)
    {
      // The raw text is wrapped in a JsonString first. This overload can therefore serve callers
      // that only have the response body.
      var res = new JsonString(responseStr);
      TupleDataModel model = new TupleDataModel();

      // The fallback message is built from the enum's description plus "失败". ErrorInfo is filled
      // even on success, with whatever text the response carries.
      model.ErrorInfo = res.TryGetValue("error_info", string.Format("{0}失败", dataEnum.Description()));
      model.ErrorNo = res.TryGetValue("error_no", -1);
      // A missing error_no counts as -1, so a response without that key is treated as a failure
      // and no Data tuple is set.
      if (model.ErrorNo != 0)
        return model;

      // Enum values without a case return the model with only the error fields filled.
      switch (dataEnum)
      {
        case Infrastructure.Enums.TupleDataModelEnum.VerifyCode:
          // The message and status values are stored as strings in Data2, in that order. Missing
          // keys become empty strings.
          string retCode = res.TryGetValue("message", "");
          string millisecond = res.TryGetValue("status", "");
          model.Data2 = Tuple.Create(retCode, millisecond);
          break;
        case Infrastructure.Enums.TupleDataModelEnum.MarginMonitor:
          string url = res.TryGetValue("url", "");
          string tel = res.TryGetValue("phone", "");
          model.Data2 = Tuple.Create(url, tel);
          break;
        case Infrastructure.Enums.TupleDataModelEnum.SettleMent:
          string riskTips = res.TryGetValue("text", "");
          model.Data1 = Tuple.Create(riskTips);
          break;
      }
      return model;
    }

    /// <summary>
    /// Parses the upe data model.
    /// </summary>
    /// <param name="dataEnum">The data enum.</param>
    /// <param name="result">The result.</param>
    /// <returns>TupleDataModel by Data enum.</returns>
    private static TupleDataModel ParseTupleDataModel(Infrastructure.Enums.TupleDataModelEnum dataEnum, IHttpResultInfo result)
    {
      // Unlike ParseTupeDataModel, each case here reads its own error keys and defaults, because
      // the endpoints report errors differently.
      JsonString js = result.JsonResponse;
      TupleDataModel model = new TupleDataModel();
      switch (dataEnum)
      {
        // Reads error_info/error_no with a default code of -1. Only on code 0 is headPicUrl placed
        // in Data1.
        case Infrastructure.Enums.TupleDataModelEnum.SetHead:
          model.ErrorInfo = js.TryGetValue("error_info", "获取用户头像失败");
          model.ErrorNo = js.TryGetValue("error_no", -1);
          if (model.ErrorNo == 0)
          {
            var picUrl = js.TryGetValue("headPicUrl", "");
            model.Data1=new Tuple<string>(picUrl);
          }

          break;
        case Infrastructure.Enums.TupleDataModelEnum.TradingDay:
          // This endpoint reports its status under "code" with a default of 0. A response missing
          // that key therefore counts as success, and Data1 gets the "data" string, or "" when it
          // is missing.
          model.ErrorNo = js.TryGetValue("code", 0);
          model.ErrorInfo = js.TryGetValue("info", "获取最近交易日信息失败");
          if (model.ErrorNo == 0)
          {
            var tradeDate = js.TryGetValue("data", "");
            model.Data1=new Tuple<string>(tradeDate);
          }
          break;
        case Infrastructure.Enums.TupleDataModelEnum.TradeBankBalance:
          model.ErrorInfo = js.TryGetValue("error_info", "获取银行卡余额信息失败");
          model.ErrorNo = js.TryGetValue("error_no", -1);
          if (model.ErrorNo == 0)
          {
            // Called only after error_no is confirmed to be 0. The helper itself does no error
            // check.
            GetTradeBankBalance(js, model);
          }
          break;
      }

      return model;
    }

    /// <summary>
    /// Stores the "balance" value as a one-item string tuple in Data1. A missing key gives "", and
    /// any earlier Data1 value is replaced.
    /// </summary>
    public static void GetTradeBankBalance(JsonString js, TupleDataModel model)
    {
      var defValue = js.TryGetValue("balance", "");
      model.Data1=Tuple.Create(defValue);
    }

    /// <summary>
    /// Gets套利指令交易所模型.
    /// </summary>
    /// <param name="json">套利指令交易所Json.</param>
    /// <returns>套利指令交易所模型.</returns>
    public static LstTupleDataModel GetArbitrateCommandModel(JsonString json)
    {
      // The code defaults to -1 and the message to a fixed failure text. The data array is read
      // only when the code is exactly 0.
      var model = new LstTupleDataModel { ErrorNo = json.TryGetValue("code", -1), ErrorInfo = json.TryGetValue("info", "获取套利交易所失败") };
      if (model.ErrorNo == 0)
      {
        // Each array element is a JsonString read field by field. The list is pre-sized to the
        // element count, so an empty array gives an empty, non-null LstData2.
        JsonString[] list = json.GetArray("data", false);
        model.LstData2 = new List<Tuple<string, string>>(list.Length);
        foreach (var j in list)
        {
          // A missing label id defaults to "0", while a missing label name defaults to "".
          var lableId = j.TryGetValue("lableId", "0");
          var lableName = j.TryGetValue("lableName", "");
          var mod = new Tuple<string, string>(lableId, lableName);
          model.LstData2.Add(mod);
        }
      }
      return model;
    }



    /// <summary>
    /// Gets套利统计模型.
    /// </summary>
    /// <param name="json">套利统计Json.</param>
    /// <returns>套利统计模型.</returns>
    public static LstTupleDataModel GetArbitrateStatisticsModel(JsonString json)
    {
      // Same pattern as the command model, but each element fills the three-item LstData3 as
      // (cycle, mean, standardDeviation).
      var model = new LstTupleDataModel { ErrorNo = json.TryGetValue("code", -1), ErrorInfo = json.TryGetValue("info", "获取套利统计信息失败") };
      if (model.ErrorNo == 0)
      {
        JsonString[] list = json.GetArray("data", false);
        model.LstData3 = new List<Tuple<string, string, string>>(list.Length);
        foreach (var j in list)
        {
          var cycle = j.TryGetValue("cycle", "");
          var mean = j.TryGetValue("mean", "");
          var standardDeviation = j.TryGetValue("standardDeviation", "");
          var mod = new Tuple<string, string, string>(cycle, mean, standardDeviation);
          model.LstData3.Add(mod);
        }
      }
      return model;
    }
    /// <summary>
    /// 获取仓单左侧列表数据模型
    /// </summary>
    /// <param name="json">获取仓单左侧列表数据.</param>
    /// <returns>获取仓单左侧列表数据模型</returns>
    public static LstTupleDataModel GetPosBillLeftDataModel(JsonString json)
    {
      // Each element becomes a four-item tuple in LstData4: (vid, varietyName, volume, upDown),
      // with "" for missing keys.
      var model = new LstTupleDataModel { ErrorNo = json.TryGetValue("code", -1), ErrorInfo = json.TryGetValue("info", "获取仓单左侧列表信息失败") };
      if (model.ErrorNo == 0)
      {
        JsonString[] list = json.GetArray("data", false);
        model.LstData4 = new List<Tuple<string, string, string, string>>(list.Length);
        foreach (var j in list)
        {
          var contractId = j.TryGetValue("vid", "");
          var variety = j.TryGetValue("varietyName", "");
          var volume = j.TryGetValue("volume", "");
          var upDown = j.TryGetValue("upDown", "");
          var mod = new Tuple<string, string, string, string>(contractId, variety, volume, upDown);
          model.LstData4.Add(mod);
        }
      }
      return model;
    }
    /// <summary>
    /// 获取仓单右侧列表数据模型
    /// </summary>
    /// <param name="json">获取仓单右侧列表数据.</param>
    /// <returns>获取仓单右侧列表数据模型</returns>
    public static LstTupleDataModel GetPosBillRightDataModel(JsonString json)
    {
      // Each element becomes (warehouse, volume, upDown) in LstData3. This matches the statistics
      // model's shape but uses different keys.
      var model = new LstTupleDataModel { ErrorNo = json.TryGetValue("code", -1), ErrorInfo = json.TryGetValue("info", "获取仓单右侧列表信息失败") };
      if (model.ErrorNo == 0)
      {
        JsonString[] list = json.GetArray("data", false);
        model.LstData3 = new List<Tuple<string, string, string>>(list.Length);
        foreach (var j in list)
        {
          var warehouse = j.TryGetValue("warehouse", "");
          var volume = j.TryGetValue("volume", "");
          var upDown = j.TryGetValue("upDown", "");
          var mod = new Tuple<string, string, string>(warehouse, volume, upDown);
          model.LstData3.Add(mod);
        }
      }
      return model;
    }

    /// <summary>
    /// 获取成交明细分价数据模型
    /// </summary>
    /// <param name="json">获取成交明细分价数据.</param>
    /// <returns>获取成交明细分价数据模型</returns>
    public static LstTupleDataModel GetTransactionFenJiaDataModel(JsonString json)
    {
      // Each price row becomes (px, lVol, sVol) in LstData3. All values stay strings, so numeric
      // formatting is left to the consumer.
      var model = new LstTupleDataModel { ErrorNo = json.TryGetValue("code", -1), ErrorInfo = json.TryGetValue("info", "获取成交明细分价数据失败") };
      if (model.ErrorNo == 0)
      {
        JsonString[] list = json.GetArray("data", false);
        model.LstData3 = new List<Tuple<string, string, string>>(list.Length);
        foreach (var j in list)
        {
          var px = j.TryGetValue("px", "");
          var lVol = j.TryGetValue("lVol", "");
          var sVol = j.TryGetValue("sVol", "");
          var mod = new Tuple<string, string, string>(px, lVol, sVol);
          model.LstData3.Add(mod);
        }
      }
      return model;
    }
    /// <summary>
    /// 获取成交明细统计数据模型
    /// </summary>
    /// <param name="json">获取成交明细统计数据.</param>
    /// <returns>获取成交明细统计数据模型</returns>
    public static LstTupleDataModel GetTransactionCountDataModel(JsonString json)
    {
      // Fills both a summary tuple (Data6) and a per-row list (LstData6) from one response.
      var model = new LstTupleDataModel { ErrorNo = json.TryGetValue("code", -1), ErrorInfo = json.TryGetValue("info", "获取成交明细统计数据失败") };
      if (model.ErrorNo == 0)
      {
        string start = string.Empty;
        string end = string.Empty;
        // start and end are read only when "start" exists. Otherwise both stay empty strings, even
        // if "end" alone is present.
        if (json.ContainsKey("start"))
        {
          start = json.TryGetValue("start","");
          end = json.TryGetValue("end","");
        }
        JsonString[] list = json.GetArray("data", false);
        // These three totals are read as integers defaulting to 0 and later turned into strings.
        // For example, a missing count becomes "0", and totalVol 1500 becomes "1500".
        var count = json.TryGetValue("count", 0);
        var totalVol = json.TryGetValue("totalVol", 0);
        var avgVol = json.TryGetValue("avgVol", 0);
        var hasMore = json.TryGetValue("hasMore", "0");
        // Summary order is (count, totalVol, avgVol, start, end, hasMore). hasMore keeps its raw
        // string, defaulting to "0".
        model.Data6=new Tuple<string, string, string, string, string,string>(
          count.ToString(),
          totalVol.ToString(),
          avgVol.ToString(),
          start,
          end,
          hasMore);
        // Each row maps the short keys t, n, c, a, p and b to a six-item tuple in the same order,
        // with "" for any missing key.
        model.LstData6 = new List<Tuple<string, string, string, string, string, string>>(list.Length);
        foreach (var j in list)
        {
          var t = j.TryGetValue("t", "");
          var n = j.TryGetValue("n", "");
          var c = j.TryGetValue("c", "");
          var a = j.TryGetValue("a", "");
          var p = j.TryGetValue("p", "");
          var b = j.TryGetValue("b", "");
          var mod = new Tuple<string, string, string, string, string, string>(t, n, c, a, p, b);
          model.LstData6.Add(mod);
        }
      }
      return model;
    }
  }
  // ReSharper restore InconsistentNaming
}
