/*
 * Service over PtypeDAL for product, payment, employee, point-rule, property and config lookups.
 * Each call builds a new PtypeDAL scoped by the company id from the constructor. Text filters are
 * normalized before they reach the DAL: null or blank becomes empty and the rest is trimmed.
 * Results are returned as the DAL produces them.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Entity;
using Welrera.Retail.BillPlugin.DB;

namespace Welrera.Retail.BillPlugin.Model
{
    public class PtypeBiz
    {
        string companyId = string.Empty;
        public PtypeBiz(string companyid)
        {
            companyId = companyid;
        }
        /// <summary>
        /// 查询条码商品信息
        /// </summary>
        /// <param name="pfilter"></param>
        /// <returns></returns>
        public List<PtypeShowEntity> GetPTypeModels(string pfilter,string propertyFilter=null)
        {
            // Only null or empty is checked here, but a whitespace-only filter still reaches the
            // DAL as empty after Trim; propertyFilter is passed through untouched, including null.
            if (String.IsNullOrEmpty(pfilter))
            {
                pfilter = string.Empty;
            }
            PtypeDAL ptypeDal = new PtypeDAL(companyId);
            List<PtypeShowEntity> list = ptypeDal.GetPTypeModels(pfilter.Trim(),propertyFilter);
            return list;
        }

        /// <summary>
        /// 查询单品条码商品信息
        /// </summary>
        /// <param name="pfilter"></param>
        /// <returns></returns>
        public List<PtypeShowEntity> GetPTypeSingleModel(string pfilter)
        {
            PtypeDAL ptypeDal = new PtypeDAL(companyId);
            // Same normalization as GetPTypeModels, e.g. a filter of " 690 " is sent as "690".
            if (String.IsNullOrEmpty(pfilter))
            {
                pfilter = string.Empty;
            }
            List<PtypeShowEntity> list = ptypeDal.GetPTypeSingleModel(pfilter.Trim());
            return list;
        }

        /// <summary>
        /// 根据商品PtypeId查询
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <returns></returns>
        public List<PtypeShowEntity> GetPTypeModelByPtypeId(string ptypeId)
        {
            PtypeDAL ptypeDal = new PtypeDAL(companyId);
            // ptypeId is trimmed without a null check, so it must not be null.
            List<PtypeShowEntity> list = ptypeDal.GetPTypeModelByPtypeId(ptypeId.Trim());
            return list;
        }


        /// <summary>
        /// 获取支付方式（现金，VIP等等一些方式）
        /// </summary>
        /// <returns></returns>
        public IList<PaymentShowEntity> GetPayments(string filter)
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            // OrderBiz passes an empty filter here when it builds its candidate payment list for
            // printing.
            filter = String.IsNullOrWhiteSpace(filter) ? "" : filter;
            IList<PaymentShowEntity> list = dal.GetPayments(filter.Trim());
            return list;
        }

        public PaymentShowEntity GetPaymentByName(string filter)
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            filter = String.IsNullOrWhiteSpace(filter) ? "" : filter;
            // Returns a single entity from the DAL; a whitespace-only name becomes empty before
            // the lookup.
            var paymentEntity = dal.GetPaymentByName(filter.Trim());
            return paymentEntity;
        }


        /// <summary>
        /// 当面付配置
        /// </summary>
        /// <returns></returns>
        public IList<AtypeF2fPayEntity> GetF2FPayEntities()
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            IList<AtypeF2fPayEntity> list = dal.GetF2FPayEntities();
            return list;
        }

        /// <summary>
        /// 获取营业员
        /// </summary>
        /// <param name="efilter"> 营业员工号或名称</param>
        /// <returns></returns>
        public IList<EmployeeEntity> GetETypeModels(string efilter,string storeID)
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            efilter = String.IsNullOrWhiteSpace(efilter) ? "" : efilter;
            // storeID is passed through as given; only the employee filter is normalized.
            IList<EmployeeEntity> list = dal.GetETypeModels(efilter.Trim(), storeID);
            return list;
        }

        public List<EmployeeEntity> GetETypeModels(string efilter)
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            efilter = String.IsNullOrWhiteSpace(efilter) ? "" : efilter;
            // This overload has no store id; it calls the DAL's one-argument GetETypeModels and
            // returns a List rather than an IList.
            List<EmployeeEntity> list = dal.GetETypeModels(efilter.Trim());
            return list;
        }

        public PointRuleEntity GetPointRuleEntity()
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            // The parameterless overload reads the rule through GetPointRuleEntity, while the
            // card-type overload uses GetVipCardPointRuleEntity.
            PointRuleEntity entity = dal.GetPointRuleEntity();
            return entity;
        }

        /// <summary>
        /// 根据卡类型获取积分规则
        /// </summary>
        /// <param name="cardtypeid"></param>
        /// <returns></returns>
        public PointRuleEntity GetPointRuleEntity(string cardtypeid)
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            PointRuleEntity entity = dal.GetVipCardPointRuleEntity(cardtypeid);
            return entity;
        }

        /// <summary>
        /// 获取积分规则
        /// </summary>
        /// <returns></returns>
        public CountChangeRuleEntity GetCountChangeRuleEntity()
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            CountChangeRuleEntity entity = dal.GetCountChangeRuleEntity();
            return entity;
        }

        /// <summary>
        /// /获取商品属性
        /// </summary>
        /// <returns></returns>
        public IList<PTypePropEntity> GetPTypePropEntities()
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            IList<PTypePropEntity> entityList = dal.GetPTypePropEntities();
            return entityList;
        }

        /// <summary>
        /// 根据门店获取店长
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        public OperatorEntity GetStoreMaster(string storeId)
        {
            PtypeDAL dal = new PtypeDAL(companyId);
            OperatorEntity oper = dal.GetStoreMaster(storeId);
            return oper;
        }

        /// <summary>
        /// 根据商品PtypeId查询
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<PtypeShowEntity> GetPTypeModelByIds(List<string> ids)
        {
            PtypeDAL ptypeDal = new PtypeDAL(companyId);
            // The id list is passed to the DAL as given, with no trimming or null handling.
            IList<PtypeShowEntity> list = ptypeDal.GetPTypeModelByIds(ids);
            return list;
        }
        /// <summary>
        /// 根据商品PtypeId查询活动明细展示的商品
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<PtypeShowEntity> GetPromoPTypeModelByIds(List<string> ids)
        {
            PtypeDAL ptypeDal = new PtypeDAL(companyId);
            // This calls the same DAL method as GetPTypeModelByIds, so both return the same result
            // for the same ids.
            IList<PtypeShowEntity> list = ptypeDal.GetPTypeModelByIds(ids);
            return list;
        }
        
        /// <summary>
        /// 会员配置开关
        /// </summary>
        /// <param name="configname"></param>
        /// <returns></returns>
        public SysConfigEntity GetSysConfigEntity(string configname)
        {
            PtypeDAL ptypeDal = new PtypeDAL(companyId);
            // configname is passed to the DAL without normalization.
            SysConfigEntity entity = ptypeDal.GetSysConfigEntity(configname);
            return entity;
        }
    }
}
