/*
 * Builds receipt payloads and drives two native printing libraries. The three Get...Json methods
 * fill a BillData graph with the report name, reportNumber -1, header fields as label/key/value
 * triples, detail column definitions, and one dictionary per row keyed by column key. They
 * serialize it with JavaScriptSerializer. UpdatePosData passes such a string to the library's
 * LoadDataFromJson export, and Design and Print call its PosPrint export with a report name.
 * DllInvoke loads a library and turns named exports into delegates; BillPrint holds one instance
 * per library in static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Common
{
    /// <summary>
    /// Carries the values printed on a stored-value recharge receipt. UserCode and UserName start
    /// as empty strings, while the other strings start null; GetRechargeDataJson prints a null
    /// ReciveAccount, RechargePtype or RechargeTime as "0".
    /// </summary>
    public class PrintRechargeModel
    {
        //门店
        public string StoreName { get; set; }
        //营业员
        public string ETypeName { get; set; }
        //会员编号
        private string userCode = string.Empty;
        /// <summary>
        /// The backing field only supplies the empty default; the setter stores whatever it is
        /// given, null included.
        /// </summary>
        public string UserCode
        {
            get { return userCode; }
            set { userCode = value; }
        }
        //会员姓名
        private string userName = string.Empty;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        //会员余额
        public decimal Balance { get; set; }
        //充值金额
        public decimal RechargeMoney { get; set; }
        //赠送金额
        public decimal GiveMoney { get; set; }
        //充值后余额
        public decimal RechargeAfterMoney { get; set; }
        //收款账户
        public string ReciveAccount { get; set; }
        //剩余次数
        public int SurplusTime { get; set; }
        //充值商品
        public string RechargePtype { get; set; }
        //充值次数
        public string RechargeTime { get; set; }
    }
    /// <summary>
    /// Wraps one native module handle: the constructor loads it, Invoke resolves exports to
    /// delegates, and the finalizer frees it.
    /// </summary>
    public class DllInvoke
    {
        #region Win32
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string lpLibFileName);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibraryEx(string lpLibFileName, int hFile, int dwFlags);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hLibModule);

        /// <summary>
        /// Ansi marshaling matches GetProcAddress, whose export-name parameter is a
        /// narrow-character string.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        #endregion

        private IntPtr hLib;

        /// <summary>
        /// With no private bin path, the bare name goes through the normal DLL search. Otherwise
        /// the library is loaded by its full path under that folder, with flags 8.
        /// </summary>
        public DllInvoke(string lpLibFileName)
        {
            if (string.IsNullOrEmpty(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath))
                hLib = LoadLibrary(lpLibFileName);
            else
                hLib = LoadLibraryEx(System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath, lpLibFileName), 0, 8);

            // A zero handle means the load failed; the message carries only the file name, not the
            // system error code.
            if (hLib == IntPtr.Zero) throw new Exception(" 没有找到 :" + lpLibFileName + ".");
        }

        /// <summary>
        /// Runs only when the object is collected. Delegates from Invoke point into the module, and
        /// BillPrint keeps its two instances in static fields, so those modules stay loaded for the
        /// life of the AppDomain.
        /// </summary>
        ~DllInvoke()
        {
            FreeLibrary(hLib);
        }
        /// <summary>
        /// Resolves the export on every call, with no caching. t must be a delegate type whose
        /// signature matches the export; an unknown name yields a zero pointer, for which
        /// GetDelegateForFunctionPointer throws ArgumentNullException.
        /// </summary>
        public Delegate Invoke(string APIName, Type t)
        {
            IntPtr api = GetProcAddress(hLib, APIName);
            return System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(api, t);
        }
    }

    /// <summary>
    /// The static initializers load BillPrint.dll and PosDriver.dll the first time BillPrint is
    /// used. If either load fails, the exception surfaces as a TypeInitializationException and
    /// BillPrint stays unusable for the rest of the AppDomain.
    /// </summary>
    public class BillPrint
    {
        #region DLL和委托
        //小票打印通用动态库
        public static DllInvoke billPrintDll = new DllInvoke("BillPrint.dll");

        //pos打印动态库
        public static DllInvoke posDriverDll = new DllInvoke("PosDriver.dll");

        /// <summary>
        /// None of these delegate types carries UnmanagedFunctionPointer, so each is called with
        /// the default platform calling convention and marshaling: bool as a 4-byte BOOL, strings
        /// as ANSI. The native exports must match.
        /// </summary>
        public delegate bool SetFromCarpaOcxDelegate(bool isFromCarpaOcx);

        /// <summary>
        /// The isDesign default is applied at the managed call site: Design omits the argument and
        /// passes true, Print passes false.
        /// </summary>
        public delegate bool PosPrintDelegate(string filename, bool isDesign = true);//是否是设计调用这个方法（显示页面）

        public delegate bool LoadDataDelegate(string sData);

        public delegate void HidePageDelegate(int APageNum);

        public delegate void PosConfigDelegate(int handle);

        public delegate void OpenCashBoxDelegate();

        public delegate void ScreenOutDelegate(int type, string money);

        #endregion

        #region 报表设计和打印
        /// <summary>
        /// Sets the library's SetFromCarpaOcx flag to true, then opens reportName through PosPrint
        /// with isDesign left at true, and returns PosPrint's result.
        /// </summary>
        public bool Design(string reportName)
        {
            SetFromCarpaOcxDelegate setFromCarpaOcxDelegate = (SetFromCarpaOcxDelegate)billPrintDll.Invoke("SetFromCarpaOcx", typeof(SetFromCarpaOcxDelegate));
            setFromCarpaOcxDelegate(true);
            PosPrintDelegate posPrintDelegate = (PosPrintDelegate)billPrintDll.Invoke("PosPrint", typeof(PosPrintDelegate));
            return posPrintDelegate(reportName);
        }

        public bool Print(string reportName)
        {
            // Calls the same PosPrint export with isDesign false and returns its result.
            PosPrintDelegate posPrintDelegate = (PosPrintDelegate)billPrintDll.Invoke("PosPrint", typeof(PosPrintDelegate));
            return posPrintDelegate(reportName, false);
        }

        public void UpdatePosData(string data)
        {
            // Takes a JSON string of the shape the Get...Json methods produce; LoadDataFromJson's
            // bool result is discarded.
            LoadDataDelegate LoadDataFromJson = (LoadDataDelegate)billPrintDll.Invoke("LoadDataFromJson", typeof(LoadDataDelegate));
            LoadDataFromJson(data);
        }

        #region POS驱动处理
        public void ShowPosCfg()
        {
            //隐藏所有驱动页面
            HidePageDelegate HidePage = (HidePageDelegate)posDriverDll.Invoke("HidePage", typeof(HidePageDelegate));
            // HidePage is called with page number 1 before the configuration dialog is shown with
            // handle 0.
            HidePage(1);

            PosConfigDelegate showPosCfg = (PosConfigDelegate)posDriverDll.Invoke("ShowPosCfg", typeof(PosConfigDelegate));
            showPosCfg(0);
        }

        public void OpenCashBox()
        {
            OpenCashBoxDelegate openCashBox = (OpenCashBoxDelegate)posDriverDll.Invoke("PosOpenCashBox", typeof(OpenCashBoxDelegate));
            openCashBox();
        }

        public void ScreenOut(int type, string money)
        {
            ScreenOutDelegate screenOut = (ScreenOutDelegate)posDriverDll.Invoke("PosScreenOut", typeof(ScreenOutDelegate));
            // type and money are passed through unchanged to PosScreenOut.
            screenOut(type, money);
        }

        #endregion

        #endregion

        #region Json数据
        /// <summary>
        /// Builds the shift-handover receipt: header fields come from printModel and there is one
        /// detail row per payment account.
        /// </summary>
        public string GetWorkShiftDataJson(string reportName, PrintWorkShiftsModel printModel)
        {
            BillData billData = new BillData();
            billData.reportName = reportName;
            // reportNumber is -1 in all three builders.
            billData.reportNumber = -1;
            // Each MasterField is label, key and value. The login period is the start and end
            // times in yyyy-MM-dd HH:mm, joined by "~"; numeric values use their default ToString
            // form.
            MasterField[] masterFields = new MasterField[]
            {
               new MasterField("编号","bh",printModel.LocalNumber),
               new MasterField("登录时段","dlsd",printModel.StartTime.ToString("yyyy-MM-dd HH:mm")+"~"+printModel.EndTime.ToString("yyyy-MM-dd HH:mm")),
               new MasterField("pos端","md",printModel.PosName),
               new MasterField("门店","md",printModel.StoreName),
               new MasterField("收银员","syy",printModel.Employee),
               new MasterField("总现金","zje",printModel.CashTotal.ToString()),
               new MasterField("应有现金","zje",printModel.CashTotal.ToString()),
               new MasterField("钱箱初始金额","qxcsje",printModel.IniCash.ToString()),
               new MasterField("钱箱存入合计","qxcrhj",printModel.InCash.ToString()),
               new MasterField("钱箱取出合计","qxqchj",printModel.OutCash.ToString()),
               new MasterField("销售总额","xsze",printModel.AllSaleTotal.ToString()),
               new MasterField("销售总笔数","xxzbs",printModel.AllSaleCount.ToString()),
               new MasterField("销售笔数","xsbs",printModel.SalesCount.ToString()),
               new MasterField("销售金额","xsje",printModel.SalesToday.ToString()),
               new MasterField("退货笔数","thbs",printModel.ReturnCount.ToString()),
               new MasterField("退款金额","tkje",printModel.ReturnTotal.ToString()),
               new MasterField("储值消费笔数","czxfbs",printModel.BalanceCount.ToString()),
               new MasterField("储值消费金额","czxfje",printModel.BalanceTotal.ToString()),
               new MasterField("储值退款笔数","cztkbs",printModel.BalanceReturnCount.ToString()),
               new MasterField("储值退款金额","cztkje",printModel.BalanceReturnTotal.ToString()),
            };
            billData.masterFields = masterFields;

            DetailField[] detailFields ={
               new DetailField("收款账户","skzh"),
               new DetailField("收款金额","skje"),
               new DetailField("销售额占比","xsezb"),
            };
            billData.detailFields = detailFields;

            DetailData detailData = new DetailData();
            detailData.itemList = new List<IDictionary<string, string>>() { };
            // itemCount is taken from the same list the loop walks, so it equals the row count; a
            // null PaymentsList throws NullReferenceException here.
            detailData.itemCount = printModel.PaymentsList.Count;//零售单明细条数
            foreach (PrintOrderPaymentsEntity info in printModel.PaymentsList)
            {
                IDictionary<string, string> item = new Dictionary<string, string>();
                // Row keys must equal the spells declared in detailFields so each value lands in
                // its column.
                item["skzh"] = info.FullName;//收款账户
                item["skje"] = info.SaleTotal.ToString();//收款金额
                item["xsezb"] = info.SalePercent.ToString();//销售额占比
                detailData.itemList.Add(item);
            }

            billData.detailData = detailData;
            // JavaScriptSerializer writes public properties under their declared names:
            // reportName, masterFields, detailFields, detailData, itemList and itemCount.
            JavaScriptSerializer js = new JavaScriptSerializer();
            string ret = js.Serialize(billData);
            return ret;
        }

        /// <summary>
        /// Builds the recharge receipt; every printed value sits in the header fields.
        /// </summary>
        public string GetRechargeDataJson(string reportName, PrintRechargeModel printModel)
        {         
            BillData billData = new BillData();
            billData.reportName = reportName;
            billData.reportNumber = -1;
            // The entry time is taken when the JSON is built and formatted with DateTime's default
            // culture-dependent ToString.
            DateTime now = DateTime.Now;
            MasterField[] masterFields = new MasterField[]
            {
               new MasterField("录单时间","kprq",now.ToString()),
               new MasterField("门店","md",printModel.StoreName),
               new MasterField("营业员","yyy",printModel.ETypeName),
               new MasterField("持卡人","ckr",printModel.UserName),               
               new MasterField("VIP卡","vipk",printModel.UserCode),
               new MasterField("当前余额","dqye" ,printModel.Balance.ToString()             ),
               new MasterField("充值金额","czje" ,printModel.RechargeMoney.ToString()       ),
               new MasterField("本次赠送","bczs" ,printModel.GiveMoney.ToString()           ),
               new MasterField("充值后余额","czhye" ,printModel.RechargeAfterMoney.ToString()     ),
               new MasterField("收款账户","skzh" ,(printModel.ReciveAccount==null ? "0" : printModel.ReciveAccount.ToString()    )),
               new MasterField("剩余次数","sycs" ,printModel.SurplusTime.ToString()         ),
               new MasterField("充值商品","czsp" ,(printModel.RechargePtype==null ? "0" : printModel.RechargePtype.ToString()   )),
               new MasterField("充值次数","czcs" ,(printModel.RechargeTime==null ? "0" : printModel.RechargeTime.ToString().ToString())  ),
            };
            billData.masterFields = masterFields;

            // A single placeholder column zw, with one row whose zw value is empty, gives the
            // detail section exactly one row and an itemCount of 1.
            DetailField[] detailFields ={
               new DetailField("占位","zw"),
            };
            billData.detailFields = detailFields;

            DetailData detailData = new DetailData();
            detailData.itemList = new List<IDictionary<string, string>>() { };
            detailData.itemCount = 1;
            IDictionary<string, string> item = new Dictionary<string, string>();
            item["zw"] = "";
            detailData.itemList.Add(item);
            

            billData.detailData = detailData;
            JavaScriptSerializer js = new JavaScriptSerializer();
            string ret = js.Serialize(billData);
            return ret;
        }

        /// <summary>
        /// Builds the sales receipt. Header fields come from SetMasterField, detail columns are a
        /// fixed list whose three property columns can be renamed, and each GoodsDataModel becomes
        /// one row.
        /// </summary>
        public string GetDataJson(string reportName, PrintJsonModel printModel)
        {
            List<MasterField> listMasterField = new List<MasterField>();
            BillData billData = new BillData();

            billData.reportName = reportName;
            billData.reportNumber = -1;

            listMasterField = SetMasterField(printModel);

            billData.masterFields = listMasterField.ToArray();

            // Positions matter: prop1name, prop2name and prop3name sit at indexes 7, 8 and 9,
            // which the loop below reaches as n + 6.
            DetailField[] detailFields = new DetailField[]
            {
               new DetailField("商品全名","goodsname"),
               new DetailField("商品编号","goodscode"),
               new DetailField("数量","num"),
               new DetailField("单价","price"),
               new DetailField("折扣","discount"),
               new DetailField("折后单价","jprice"),
               new DetailField("折后金额","subtotal"),
               new DetailField("属性1","prop1name"),
               new DetailField("属性2","prop2name"),
               new DetailField("属性3","prop3name"),
               new DetailField("品牌","Brand"),
               new DetailField("型号","Type"),
               new DetailField("规格","Standard"),
               new DetailField("零售价","saleprice"),
               new DetailField("赠送商品","isgiveway"),
               new DetailField("备注","comment"),
               new DetailField("序列号","snno"),
            };

            int n = 1;
            DetailField detailField = null;

            // Titled properties rename the property columns in list order and keep their keys;
            // untitled entries are skipped without advancing n. For titles "", "Colour" and
            // "Size", column 7 becomes Colour (prop1name), column 8 becomes Size (prop2name), and
            // column 9 keeps 属性3.
            foreach (PTypePropEntity propItem in printModel.pTypePropList)
            {
                if (string.IsNullOrEmpty(propItem.Title))
                {
                    continue;
                }
                // Only the three 属性 columns take a title; a fourth titled property would
                // overwrite the 品牌 column.
                if (n > 3) break;
                detailField = new DetailField(propItem.Title, "prop" + n.ToString() + "name");
                detailFields[n + 6] = detailField;
                n++;
            }

            billData.detailFields = detailFields;

            DetailData detailData = new DetailData();
            detailData.itemList = new List<IDictionary<string, string>>() { };
            // itemCount comes from PrintDataModels.Count, matching the rows added below.
            detailData.itemCount = printModel.PrintDataModels.Count;//零售单明细条数

            foreach (GoodsDataModel item in printModel.PrintDataModels)
            {
                IDictionary<string, string> detailParam = new Dictionary<string, string>();               
                detailParam["goodsname"] = item.GoodsName;//商品全名
                detailParam["goodscode"] = item.GoodsCode;//商品编号
                detailParam["num"] = item.GoodsNum.ToString();//数量
                detailParam["price"] = item.GoodsPrice.ToString();//单价
                detailParam["discount"] = item.Discount.ToString();//折扣
                detailParam["jprice"] = item.JPrice.ToString();//折后单价
                detailParam["saleprice"] = item.SalePrice.ToString();//零售价
                detailParam["subtotal"] = item.SubTotal.ToString();//折后金额
                detailParam["Brand"] = (item.Brand == null) ? "" : item.Brand.ToString();//品牌
                detailParam["Standard"] = item.Standard == null ? "" : item.Standard;//规格
                detailParam["Type"] = item.Type == null ? "" : item.Type;//型号
                // The prop keys are added only for non-null values, so a row can lack prop1name,
                // prop2name or prop3name entirely. Brand, Standard, Type, comment and snno fall
                // back to an empty string instead.
                if (item.Prop1Name != null)
                {
                    detailParam["prop1name"] = item.Prop1Name.ToString();
                }

                if (item.Prop2Name != null)
                {
                    detailParam["prop2name"] = item.Prop2Name.ToString();
                }

                if (item.Prop3Name != null)
                {
                    detailParam["prop3name"] = item.Prop3Name.ToString();
                }
                // A gift line shows 送 in the isgiveway column; other lines show an empty string.
                detailParam["isgiveway"] = item.IsGift ? "送" : "";
                detailParam["comment"] = item.Comment == null ? "" : item.Comment;//备注
                detailParam["snno"] = item.Snno == null ? "" : item.Snno;//序列号
                detailData.itemList.Add(detailParam);
            }
            billData.detailData = detailData;
            JavaScriptSerializer js = new JavaScriptSerializer();
            string ret = js.Serialize(billData);
            return ret;
        }
        /// <summary>
        /// 设置主单数据
        /// </summary>
        /// <param name="printModel"></param>
        /// <returns></returns>
        private List<MasterField> SetMasterField(PrintJsonModel printModel)
        {

            //打印日期
            string invoiceTime = string.Empty;
            List<MasterField> listMasterField = new List<MasterField>();
       
            

            // This entry time keeps seconds, unlike the minute-precision times on the shift
            // receipt.
            invoiceTime = printModel.MakeInvoiceTime.ToString("yyyy-MM-dd HH:mm:ss");

            listMasterField.Add(CreateModel("编号", "bh", printModel.LocalNumber));
            listMasterField.Add(CreateModel("录单时间", "kprq", invoiceTime));
            listMasterField.Add(CreateModel("门店(仓库)", "mdck", printModel.StoreName));
            listMasterField.Add(CreateModel("开票人", "kpr", printModel.MakerName));
            listMasterField.Add(CreateModel("营业员(经手人)", "yyyjsr", printModel.ETypeName));
            listMasterField.Add(CreateModel("总金额(折前)", "hjje", printModel.TotalPrice.ToString()));
            listMasterField.Add(CreateModel("合计数量", "hjsl", printModel.TotalNum.ToString()));
            listMasterField.Add(CreateModel("优惠", "yh", printModel.Preference.ToString()));
            // Discount is held as a fraction and printed as a percentage: 0.85 is multiplied to 85
            // before formatting.
            listMasterField.Add(CreateModel("折扣率(%)", "zkl", (printModel.Discount * 100).ToString()));
            listMasterField.Add(CreateModel("结算金额(折后惠后)", "jsje", printModel.SettleTotal.ToString()));
            // The received amount is derived as change plus settlement; SettleTotal 95 with
            // ChangeMoney 5 gives 100. sfje receives the same value.
            listMasterField.Add(CreateModel("实收金额", "ssje", (printModel.ChangeMoney + printModel.SettleTotal).ToString()));
            listMasterField.Add(CreateModel("实付金额", "sfje", (printModel.ChangeMoney + printModel.SettleTotal).ToString()));
            listMasterField.Add(CreateModel("找零", "zl", printModel.ChangeMoney.ToString()));
            listMasterField.Add(CreateModel("合计金额(折后)", "djje", printModel.Total.ToString()));
            listMasterField.Add(CreateModel("本次积分", "bcjf", printModel.Points.ToString()));
            listMasterField.Add(CreateModel("可用积分", "kyjf", printModel.TotalPoints.ToString()));
            listMasterField.Add(CreateModel("VIP卡", "vipk", printModel.UserCode));
            listMasterField.Add(CreateModel("持卡人", "ckr", printModel.UserName));
            listMasterField.Add(CreateModel("调减金额", "tjje", printModel.ReducedMoney.ToString()));
            listMasterField.Add(CreateModel("卡类型", "klx", printModel.VipType));
            listMasterField.Add(CreateModel("余额", "ye", printModel.VipBalance.ToString()));
            listMasterField.Add(CreateModel("抵扣积分", "dkjf", printModel.IntegralExchange.ToString()));
            listMasterField.Add(CreateModel("交易流水号", "jylsh", printModel.Accountcode));
            listMasterField.Add(CreateModel("储值消费", "czxf", printModel.VipcardAmount.ToString()));
            listMasterField.Add(CreateModel("储值退款", "cztk", printModel.VipcardAmount.ToString()));

            int n = 1;
            MasterField masterField = null;

            // A null payment list adds no account fields.
            if (printModel.LstOrderPayments != null)
            {
                foreach (OrderPaymentsEntity item in printModel.LstOrderPayments)
                {
                    // Only the first five payments are printed; the sixth and later ones are
                    // dropped.
                    if (n > 5) { break; }
                    // Numbered keys pair each payment's name and amount: the third payment yields
                    // 账户3名称/zh3mc and 账户3金额/zh3je.
                    masterField = new MasterField("账户" + n.ToString() + "名称", "zh" + n.ToString() + "mc", item.FullName);
                    listMasterField.Add(masterField);
                    // The amount is formatted through StringUtils.GetDecimalFormat with 4 as its
                    // second argument.
                    masterField = new MasterField("账户" + n.ToString() + "金额", "zh" + n.ToString() + "je", StringUtils.GetDecimalFormat(item.Total, 4).ToString());
                    listMasterField.Add(masterField);
                    n++;
                }
            }

            return listMasterField;
        }

        /// <summary>
        /// Thin wrapper over the MasterField constructor, used by SetMasterField.
        /// </summary>
        private MasterField CreateModel(string name, string spell, string field)
        {
            return new MasterField(name, spell, field);
        }
        #endregion
    }

    /// <summary>
    /// Root of the serialized payload; its property names are written verbatim as JSON keys, so
    /// renaming one changes the JSON output.
    /// </summary>
    internal class BillData
    {
        public string reportName { get; set; }
        public int reportNumber { get; set;}
        public MasterField[] masterFields { get; set; }
        public DetailField[] detailFields { get; set; }
        public DetailData detailData { get; set; }
    }
    /// <summary>
    /// One header field: name is the printed label, spell the short key, and field the value as
    /// text.
    /// </summary>
    internal class MasterField
    {
        public MasterField(string name,string spell,string field)
        {
            this.name = name;
            this.spell = spell;
            this.field = field;
        }

        public string name { get; set; }   
        public string spell { get; set; }
        public string field { get; set; }
    }
    /// <summary>
    /// One detail column: name is the header label and spell is the key each row dictionary must
    /// use for this column.
    /// </summary>
    internal class DetailField
    {
        public DetailField(string name,string spell)
        {
            this.name = name;
            this.spell = spell;
        }
        public string name { get; set; }
        public string spell { get; set; }
    }

    /// <summary>
    /// itemList holds one key-to-text dictionary per row; the builders set itemCount to the number
    /// of rows they add.
    /// </summary>
    internal class DetailData
    {
        public IList<IDictionary<string,string>> itemList { get; set;}
        public int itemCount { get; set;}
    }
}
