/*
 * Turns the trading service's JSON replies into view models for trade fills, bank-futures transfer
 * records, the bank list, trade logs, futures conditional orders and their order page, historical
 * strategy accounts, and the pages for creating or changing a quant follow. Each parser builds a
 * fresh model and reads error_no first, passing -1 as the fallback, and then error_info. It then
 * copies fields one by one from the top-level object or from each element of an array. Most
 * parsers stop after this header when error_no isn't 0, and most catch exceptions, log them
 * through Logger and return whatever was filled in so far. The methods share no state and can be
 * called in any order; ParseDone and ParseMoneyRecord both read timestamps with the class's
 * LongDateTimeFormate.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;

#endregion

namespace ElviLor.DataManager
{
	public static partial class ParseManager<T, TResult>
	{
		/// <summary>
		/// Fills are read whatever error_no holds, so a reply with an error code can still carry
		/// rows. Only each row is guarded. A row whose exchange or order side names no enum member,
		/// or whose executionTime doesn't match LongDateTimeFormate, is logged and skipped, and the
		/// other rows are still added.
		/// </summary>
		public static DoneModel ParseDone(IHttpResultInfo respJsonn)
		{
			var respJson = respJsonn.JsonResponse;
			var doneModel = new DoneModel();
			doneModel.ErrorNo = respJson.TryGetValue("error_no", -1);
			doneModel.ErrorInfo = respJson.Get("error_info");
			if(respJson.ContainsKey("refreshInterval"))
			{
				// This is set only when the key is present, so a reply without refreshInterval
				// keeps the model's own initial value rather than the fallback 30.
				doneModel.RefreshInterval = respJson.TryGetValue("refreshInterval", 30);
			}

			var donesJson = respJson.GetArray("data");
			foreach (var doneJson in donesJson)
			{
				try
				{
					var doneInfo = new DoneInfo();
					doneInfo.ExecutionID = doneJson.TryGetValue("executionID", "");
					doneInfo.Symbol = doneJson.TryGetValue("symbol", "");
					// Enum.Parse is case-sensitive here and throws on a name that isn't a member
					// of Exchange, which sends the row to the catch below.
					doneInfo.Exchange = (Exchange)Enum.Parse(typeof(Exchange), doneJson.TryGetValue("exchange", "NONE"));
					doneInfo.OrderSide = (OrderSide)Enum.Parse(typeof(OrderSide), doneJson.TryGetValue("orderSide", "Buy"));
					// Casting an int to OffSet never checks the value, so an unknown offset code
					// is kept as a bare number instead of failing.
					doneInfo.OffSet = (OffSet)doneJson.TryGetValue("offset", 0);
					doneInfo.Volume = doneJson.TryGetValue("volume", 0);
					doneInfo.CloseProfit = doneJson.TryGetValue("closeProfit", "");
					doneInfo.Price = doneJson.TryGetValue("price", "");
					doneInfo.Fee = doneJson.TryGetValue("fee", "");
					doneInfo.ReportID = doneJson.TryGetValue("reportID", "");
					doneInfo.ConfirmID = doneJson.TryGetValue("confirmID", "");
					if (doneJson.ContainsKey("executionTime"))
					{
						// Only the time of day is kept, so a stamp that parses to 14:05:09 on any
						// date becomes "14:05:09".
						doneInfo.ExecutionTime = DateTime.ParseExact(doneJson.Get("executionTime"), LongDateTimeFormate, CultureInfo.CurrentCulture).ToString("HH:mm:ss");
					}
					if (doneJson.ContainsKey("executionTimeStr"))
					{
						doneInfo.ExecutionTimeStr = doneJson.TryGetValue("executionTimeStr", "");
					}
					// The row is added last, so a throw at any earlier step leaves no half-filled
					// DoneInfo in the list.
					doneModel.DoneInfos.Add(doneInfo);
				}
				catch (Exception ex)
				{
					Logger.WriteLineError("ParseDone:" + ex);
				}
			}
			return doneModel;
		}



		/// <summary>
		/// This method has no catch. If reading any record throws, for example on tradeTime, the
		/// exception leaves this method and no model is returned.
		/// </summary>
		public static MoneyRecordModel ParseMoneyRecord(IHttpResultInfo respJson)
		{
			var moneyModel = new MoneyRecordModel();
			var respJsonR = respJson.JsonResponse;
			// An empty reply is turned into error -1 with a fixed message before any field is
			// read.
			if(string.IsNullOrEmpty(respJsonR.ToString()))
			{
				moneyModel.ErrorNo = -1;
				moneyModel.ErrorInfo = "查询银期转账返回为空";
				return moneyModel;
			}

			moneyModel.ErrorNo = respJsonR.TryGetValue("error_no", -1);
			moneyModel.ErrorInfo = respJsonR.TryGetValue("error_info", "");

			var r = respJsonR.GetArray("data");

			foreach (var c in r)
			{
				var moneyInfo = new MoneyRecordInfo();
				moneyInfo.BankAccount = c.TryGetValue("bankAccount", "");
				moneyInfo.TrandeCode = c.TryGetValue("tradeCode", "");
				// The time is written as yyyy-MM-dd followed by HH:mm, dropping the seconds, so
				// 09:30:15 becomes 09:30.
				moneyInfo.TradeTime = c.GetDateTime("tradeTime", LongDateTimeFormate, CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm");
				moneyInfo.TradeAmount = c.TryGetValue("tradeAmount", "");
				moneyInfo.Status = c.TryGetValue("status", "");
				// Only the exact string "1" marks money coming in; any other value, including an
				// empty one, counts as going out.
				moneyInfo.TransType = c.TryGetValue("transType", "") == "1"? MoneyInOut.In : MoneyInOut.Out;
				moneyInfo.BankID = c.TryGetValue("bankID", "");
				moneyInfo.Note = c.TryGetValue("note", "");
				moneyModel.MoneyRecordInfos.Add(moneyInfo);
			}

			return moneyModel;
		}


		/// <summary>
		/// Takes the raw reply text and wraps it in a JsonString itself, instead of reading an
		/// IHttpResultInfo.
		/// </summary>
		public static BankInfoModel ParseBankInfo(string respJson)
		{
			var jsonString = new JsonString(respJson);
			var bankInfoModel = new BankInfoModel();
			try
			{
				bankInfoModel.ErrorNo = jsonString.TryGetValue("error_no", -1);
				bankInfoModel.ErrorInfo = jsonString.TryGetValue("error_info", "");
				if(bankInfoModel.ErrorNo != 0)
				{
					return bankInfoModel;
				}
				bankInfoModel.WithDrawDesc = jsonString.TryGetValue("withdrawDesc", "");
				var bankInfo = jsonString.GetArray("bankList");
				foreach (var c in bankInfo) {
					var bankInfo1 = new BankInfo();
					bankInfo1.BankId = c.TryGetValue("bankID", "");
					bankInfo1.BankAccount = c.TryGetValue("bankAccount", "");
					bankInfo1.BankName = c.TryGetValue("bankName", "");
					// Shows the bank name followed by the last four characters of the account, so
					// an account ending 6789 gives the name and then (尾号6789). An account shorter
					// than four characters makes Substring throw. The outer catch then returns the
					// model with only the banks added before it, and without needFundPwd or the
					// transfer texts.
					bankInfo1.BankText = string.Format("{0}(尾号{1})", bankInfo1.BankName, bankInfo1.BankAccount.Substring(bankInfo1.BankAccount.Length - 4));
					bankInfoModel.BankInfo.Add(bankInfo1);
				}
				bankInfoModel.NeedFundPwd = jsonString.TryGetValue("needFundPwd", 0);

				// The as cast yields null unless the stored value is an actual array. The early
				// return then also skips futureToBank.
				var bankToFutureA = jsonString.GetObject("bankToFuture") as Array;
				if(bankToFutureA == null)
					return bankInfoModel;
				foreach (var v in bankToFutureA)
				{
					var bankTo = v;
					// Each entry is followed by CR LF, and the TrimEnd below removes the last
					// break, so entries A and B give "A\r\nB".
					bankInfoModel.BankToFuture += bankTo + "\r\n";
				}
				bankInfoModel.BankToFuture = bankInfoModel.BankToFuture.TrimEnd(new[] { '\r', '\n' });

				var futureToBankA = jsonString.GetObject("futureToBank") as Array;
				if(futureToBankA == null)
					return bankInfoModel;
				foreach (var v in futureToBankA)
				{
					var futureTo = v;
					bankInfoModel.FutureToBank += futureTo + "\r\n";
				}
				bankInfoModel.FutureToBank = bankInfoModel.FutureToBank.TrimEnd(new[] { '\r', '\n' });
			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseBankInfo" + ex);
			}
			return bankInfoModel;
		}

		public static TradeLogModel ParseTradeLogModel(IHttpResultInfo respJson)
		{
			var jsonString = respJson.JsonResponse;
			var tradeLogModel = new TradeLogModel();
			try
			{
				tradeLogModel.ErrorNo = jsonString.TryGetValue("error_no", -1);
				tradeLogModel.ErrorInfo = jsonString.TryGetValue("error_info", "");
				// Rows are read only when error_no is exactly 0; any other value, including the -1
				// fallback, returns just the header.
				if(tradeLogModel.ErrorNo != 0)
				{
					return tradeLogModel;
				}
				tradeLogModel.Total = jsonString.TryGetValue("total", 0);
				var data = jsonString.GetArray("data");
				foreach (var c in data)
				{
					try
					{
						var time = c.TryGetValue("addTime", "");
						var text = c.TryGetValue("text", "");
						// Time and text are kept as the received strings, one pair per row, in
						// reply order.
						tradeLogModel.Data.Add(Tuple.Create(time, text));
					}
					catch (Exception ex)
					{
						Logger.WriteLineError("ParseTradeLogModel" + ex);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseTradeLogModel" + ex);
			}
			return tradeLogModel;
		}

		#region 期货条件单

		/// <summary>
		/// Conditional orders are read only when error_no is 0. There's no per-item try, so one bad
		/// order throws, ends the list at the orders already added and sets ErrorNo to -1.
		/// </summary>
		public static ConOrderModel ParseConditionOrderModel(IHttpResultInfo respJson)
		{
			var re = respJson.JsonResponse;
			var conOrderModel = new ConOrderModel();
			try
			{
				conOrderModel.ErrorNo = re.TryGetValue("error_no", -1);
				conOrderModel.ErrorInfo = re.TryGetValue("error_info", "");
				if(conOrderModel.ErrorNo == 0)
				{

					var data = re.GetArray("data");

					foreach (var c in data)
					{
						var conOrder = new ConditionOrderEntity();
						conOrder.ConditionId = c.TryGetValue("conditionID", 0);
						conOrder.Symbol = c.TryGetValue("symbol", "");
						conOrder.ContractId = c.TryGetValue("contractID", 0);
						// Name falls back to the symbol read just above, so these two lines must
						// stay in this order.
						conOrder.Name = c.TryGetValue("name", conOrder.Symbol);
						conOrder.Status = c.TryGetValue("status", 0);
						conOrder.StatusStr = c.TryGetValue("statusStr", "");
						// Unlike ParseDone, no fallback is given for orderSide, so a missing or
						// unknown side throws.
						conOrder.OrderSide = (OrderSide)Enum.Parse(typeof(OrderSide), c.Get("orderSide"));
						conOrder.OrderSideStr = c.TryGetValue("orderSideStr", "");
						conOrder.OffSet = (OffSet)c.TryGetValue("offset", 0);
						conOrder.OffSetStr = c.TryGetValue("offsetStr", "");
						conOrder.OrderType = (OrderType)c.TryGetValue("orderType", 0);
						conOrder.OrderTypeStr = c.TryGetValue("orderTypeStr", "");
						conOrder.Price = c.TryGetValue("price", "");
						conOrder.Quantity = c.TryGetValue("quantity", 0);
						// The expiry type falls back to 1 before the cast, and like the other
						// casts it accepts any number.
						conOrder.ExpireType = (ConOrderTimeValidTypeEnum)c.TryGetValue("expireType", 1);
						conOrder.AddTimeStr = c.TryGetValue("addTimeStr", "");
						conOrder.ExpireTimeStr = c.TryGetValue("expireTimeStr", "");
						// condiValues holds JSON text inside the field, which Newtonsoft
						// deserializes separately into a List<ConOrderKv>; malformed text throws.
						conOrder.CondiValues = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ConOrderKv>>(c.TryGetValue("condiValues", ""));
						conOrder.CondiValueStr = c.TryGetValue("condiValueStr", "");
						conOrder.OrderNo = c.TryGetValue("orderNo", 0);
						conOrder.OrderRet = c.TryGetValue("orderRet", "");
						conOrder.OrderNote = c.TryGetValue("orderNote", "");
						conOrder.TriggerTimeStr = c.TryGetValue("triggerTimeStr", "");
						conOrderModel.Data.Add(conOrder);
					}
				}
			}
			catch (Exception ex)
			{
				conOrderModel.ErrorNo = -1;
				conOrderModel.ErrorInfo = "解析条件单列表异常";
				Logger.WriteLineError("ParseSettleMentModel" + ex);
			}
			return conOrderModel;
		}

		/// <summary>
		/// Page fields are read only when error_no is 0. A throw is logged, but ErrorNo keeps the
		/// value it read, so callers can see 0 while later fields stay unset.
		/// </summary>
		public static ConOrderPageModel ParseConOrderPageModel(IHttpResultInfo respJson)
		{
			var re = respJson.JsonResponse;
			var pageModel = new ConOrderPageModel();
			try
			{
				pageModel.ErrorNo = re.TryGetValue("error_no", -1);
				pageModel.ErrorInfo = re.TryGetValue("error_info", "");
				if(pageModel.ErrorNo == 0)
				{
					pageModel.Symbol = re.TryGetValue("symbol", "");
					pageModel.Name = re.TryGetValue("name", "");
					pageModel.PriceStep = re.TryGetValue("priceStep", 1d);
					pageModel.LastPx = re.TryGetValue("lastPx", "");
					pageModel.UpDownRate = re.TryGetValue("upDownRate", "");
					// No fallback is given, so a reply without this key, or with a name that isn't
					// an Exchange member, throws here. HasCloseToday and DescUrl then stay unset.
					pageModel.Exchange = (Exchange)Enum.Parse(typeof(Exchange), re.Get("exhange"));
					// Only the value 1 gives true; 0, 2 or a missing key all give false.
					pageModel.HasCloseToday = re.TryGetValue("hasCloseToday", 0) == 1;
					pageModel.DescUrl = re.TryGetValue("descUrl", "");
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseSettleMentModel" + ex);
			}
			return pageModel;
		}

		#endregion

		#region 历史策略

		/// <summary>
		/// Each account is guarded on its own and is added only after all its fields were read. One
		/// bad entry is logged and skipped, and the rest are kept.
		/// </summary>
		public static HisAccountsModel ParseHisAccountsModel(IHttpResultInfo respJson)
		{
			var re = respJson.JsonResponse;
			var hisAccountsModel = new HisAccountsModel();
			try
			{
				hisAccountsModel.ErrorNo = re.TryGetValue("error_no", -1);
				hisAccountsModel.ErrorInfo = re.TryGetValue("error_info", "");
				if(hisAccountsModel.ErrorNo != 0)
				{
					return hisAccountsModel;
				}
				var data = re.GetArray("data");
				foreach (var c in data)
				{
					var hisAccount = new HisAccount();
					try
					{
						hisAccount.AccountName = c.TryGetValue("accountName", "");
						hisAccount.EndTime = c.TryGetValue("endTime", "");
						// followAccount must convert to a 64-bit integer; text such as "abc"
						// throws and drops this account.
						hisAccount.FollowAccount = Convert.ToInt64(c.Get("followAccount"));
						hisAccount.Profit = c.TryGetValue("profit", "");
						hisAccount.ProfitRatio = c.TryGetValue("profitRatio", "");
						hisAccount.StrategyLogo = c.TryGetValue("strategyLogo", "");
						hisAccount.StrategyId = c.TryGetValue("strategyID", "");
						hisAccountsModel.Data.Add(hisAccount);
					}
					catch (Exception ex)
					{
						Logger.WriteLineError("ParseHisAccountsModel" + ex);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseHisAccountsModel" + ex);
			}
			return hisAccountsModel;
		}


		/// <summary>
		/// Header fields read before the array stay set even if a day fails. A day is added only
		/// after all its logs were read, so a throw inside logs drops that whole day, not a single
		/// log line.
		/// </summary>
		public static HisAccountDetailModel ParseHisAccountDetailModel(IHttpResultInfo respJson)
		{
			var re = respJson.JsonResponse;
			var hisAccountDetailModel = new HisAccountDetailModel();
			try
			{
				hisAccountDetailModel.ErrorNo = re.TryGetValue("error_no", -1);
				hisAccountDetailModel.ErrorInfo = re.TryGetValue("error_info", "");
				if(hisAccountDetailModel.ErrorNo != 0)
				{
					return hisAccountDetailModel;
				}
				hisAccountDetailModel.AccountName = re.TryGetValue("accountName", "");
				// Here profit, copies and followAccount are read as numbers, while
				// ParseHisAccountsModel keeps each account's profit as text.
				hisAccountDetailModel.Profit = re.TryGetValue("profit", 0d);
				hisAccountDetailModel.Copies = re.TryGetValue("copies", 0);
				hisAccountDetailModel.FollowAccount = re.TryGetValue("followAccount", 0L);

				var data = re.GetArray("data");
				foreach (var c in data)
				{
					var hisAccountDetail = new HisAccountDetail();
					try
					{
						hisAccountDetail.Date = c.TryGetValue("date", "");
						var logs = c.GetArray("logs");

						foreach (var d in logs)
						{
							var accountLog = new AccountLog();
							accountLog.Time = d.TryGetValue("time", "");
							accountLog.Desc = d.TryGetValue("desc", "");
							hisAccountDetail.Logs.Add(accountLog);
						}

						hisAccountDetailModel.Data.Add(hisAccountDetail);
					}
					catch (Exception ex)
					{
						Logger.WriteLineError("ParseHisAccountDetailModel():" + ex);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseHisAccountDetailModel():" + ex);
			}
			return hisAccountDetailModel;
		}

		public static AccountOperateDetailModel ParseAccountOperateDetailModel(IHttpResultInfo respJson)
		{
			var re = respJson.JsonResponse;
			var accountOperateDetail = new AccountOperateDetailModel();
			try
			{
				accountOperateDetail.ErrorNo = re.TryGetValue("error_no", -1);
				accountOperateDetail.ErrorInfo = re.TryGetValue("error_info", "");
				if(accountOperateDetail.ErrorNo != 0)
				{
					return accountOperateDetail;
				}
				var data = re.GetArray("data");
				foreach (var c in data)
				{
					var accountLogs = new AccountLog();
					try
					{
						// The stamp must match yyyy-MM-dd HH:mm:ss exactly. The parsed value is
						// then written with the current culture's default format, so the shown
						// text can differ from the reply and from machine to machine.
						accountLogs.Time = c.GetDateTime("time", "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture).ToString();
						accountLogs.Desc = c.Get("desc");
						accountOperateDetail.Data.Add(accountLogs);
					}
					catch (Exception ex)
					{
						Logger.WriteLineError("ParseAccountOperateDetailModel():" + ex);
					}

				}
			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseAccountOperateDetailModel():" + ex);
			}
			return accountOperateDetail;
		}


		#endregion

		#region 量化跟踪

		/// <summary>
		/// Builds the page for starting a follow. The risk agreement link is read here but not by
		/// the modify-page parser below.
		/// </summary>
		public static StrategyCreateFollowPageModel ParseStrategyCreateFollowPageModel(IHttpResultInfo respJson)
		{
			var re = respJson.JsonResponse;
			var followPageModel = new StrategyCreateFollowPageModel();
			try
			{
				followPageModel.ErrorNo = re.TryGetValue("error_no", -1);
				followPageModel.ErrorInfo = re.TryGetValue("error_info", "");
				if(followPageModel.ErrorNo != 0)
				{
					return followPageModel;
				}

				followPageModel.Page.StrategyName = re.TryGetValue("strategyName", "");
				followPageModel.Page.FollowUnits = re.TryGetValue("followUnits", "");
				// Copies starts from defaultCopies. The min and max values are copied as sent,
				// with no check that Copies lies between them.
				followPageModel.Page.Copies = re.TryGetValue("defaultCopies", 0);
				followPageModel.Page.MinCopies = re.TryGetValue("minCopies", 0);
				followPageModel.Page.MaxCopies = re.TryGetValue("maxCopies", 0);
				followPageModel.Page.AccountId = re.TryGetValue("accountID", "");
				followPageModel.Page.BrokerType = re.TryGetValue("brokerType", 0);
				followPageModel.Page.BrokerName = re.TryGetValue("brokerName", "");
				followPageModel.Page.RiskAgrtUrl = re.TryGetValue("riskAgrtUrl", "");
				followPageModel.Page.Avaiable = re.TryGetValue("available", "");
			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseStrategyCreateFollowPageModel():" + ex);
			}
			return followPageModel;
		}

		/// <summary>
		/// The header is handled as on the create page. Copies comes from the follow's current
		/// copies, and followAmount and stopLoss are read as doubles with 0 as the fallback.
		/// </summary>
		public static StrategyModifyFollowPageModel ParseStrategyModifyFollowPageModel(IHttpResultInfo respJson)
		{
			var re = respJson.JsonResponse;
			var followPageModel = new StrategyModifyFollowPageModel();
			try
			{
				followPageModel.ErrorNo = re.TryGetValue("error_no", -1);
				followPageModel.ErrorInfo = re.TryGetValue("error_info", "");
				if(followPageModel.ErrorNo != 0)
				{
					return followPageModel;
				}

				followPageModel.Page.StrategyName = re.TryGetValue("strategyName", "");
				followPageModel.Page.FollowUnits = re.TryGetValue("followUnits", "");
				followPageModel.Page.Copies = re.TryGetValue("copies", 0);
				followPageModel.Page.FollowAmount = re.TryGetValue("followAmount", 0d);
				followPageModel.Page.MinCopies = re.TryGetValue("minCopies", 0);
				followPageModel.Page.MaxCopies = re.TryGetValue("maxCopies", 0);
				followPageModel.Page.AccountId = re.TryGetValue("accountID", "");
				followPageModel.Page.BrokerType = re.TryGetValue("brokerType", 0);
				followPageModel.Page.BrokerName = re.TryGetValue("brokerName", "");
				followPageModel.Page.Avaiable = re.TryGetValue("available", "");
				followPageModel.Page.StopLoss = re.TryGetValue("stopLoss", 0d);

			}
			catch (Exception ex)
			{
				Logger.WriteLineError("ParseStrategyModifyFollowPageModel():" + ex);
			}
			return followPageModel;
		}
		#endregion
	}
}
