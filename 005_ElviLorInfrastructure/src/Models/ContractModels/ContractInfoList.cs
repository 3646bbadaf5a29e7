/*
 * Two response models that carry an error number, error text and a list of ContractInfoModel rows.
 * ContractInfoList also records the checked exchange tab and an industry category. When
 * ExchangeType is Industy, assigning VarietyID also sets IndustryCategory from it, so ExchangeType
 * has to be assigned first.
 */
using System;
using System.Collections.Generic;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Core;

namespace ElviLor.Infrastructure.Models.ContractModels
{
    public class ContractInfoList : IWebResposeBase
    {
        #region Private Variables

        /// <summary>
        /// Backing field for VarietyID; IndustryCategory is derived from it only inside the setter,
        /// never on read.
        /// </summary>
        private int _varietyID;

        #endregion Private Variables

        #region Public Properties

        /// <summary>
        /// 接口执行后的状态
        /// </summary>
        public int ErrorNo { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo { get; set; }

        /// <summary>
        /// 勾选交易所类型
        /// </summary>
        public ExchangeTabs ExchangeType { get; set; }

        /// <summary>
        /// 手动选择行业
        /// </summary>
        public IndustryCategory IndustryCategory { get; set; }

        public int VarietyID
        {
            get { return _varietyID; }
            set
            {
                _varietyID = value;
                // If VarietyID is assigned while ExchangeType is still another tab,
                // IndustryCategory is not updated, and a later change of ExchangeType does not
                // recompute it.
                if (ExchangeType == ExchangeTabs.Industy)
                {
                    try
                    {
                        // The id is taken as the enum member with the same underlying value, e.g.
                        // VarietyID 3 gives (IndustryCategory)3.
                        IndustryCategory = (IndustryCategory)_varietyID;
                    }
                    catch (Exception e)
                    {
                        // Failures are only logged, so the id stays stored and IndustryCategory
                        // keeps its earlier value.
                        Logger.WriteLineError(e.ToString());
                    }
                }
            }
        }

        #endregion Public Properties

        #region 合约

        /// <summary>
        /// 填充合约信息
        /// </summary>
        public List<ContractInfoModel> ContractInfos { get; set; }

        #endregion 合约
    }

    /// <summary>
    /// Carries the same error fields and contract list, with no exchange or industry state.
    /// </summary>
    public class SortMainContractModel : IWebResposeBase
    {
        #region Public Properties

        /// <summary>
        /// 接口执行后的状态
        /// </summary>
        public int ErrorNo { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo { get; set; }

        #endregion Public Properties

        #region 合约

        /// <summary>
        /// 填充合约信息
        /// </summary>
        public List<ContractInfoModel> ContractInfos { get; set; }

        #endregion 合约
    }
}
