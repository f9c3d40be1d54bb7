// Stand-in for the central back-office server, which these machines lack: listens on 127.0.0.1, answers the
// auth calls (retailtype, login, token) and the API methods the POS jobs call, from its data file and what the client uploads.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using Newtonsoft.Json;

namespace CentralServerStub
{
    /// <summary>
    /// 中心服务器替身：GET 任意地址为连通探测；POST {地址}retailtype、login、token 为授权接口；
    /// 其它 POST 按表单字段 method 分发，先验 sign（WelreraUtils.SignRequest）再验 token（无效或过期返回 ErrorCode 15）。
    /// 授权接口的 sign（SHA256）不验证，授权接口也不解密任何字段（密码为明文）。
    /// </summary>
    public partial class CentralServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<NameValueCollection, WelreraResponse>> methods;
        private readonly Dictionary<string, ulong> authCodes = new Dictionary<string, ulong>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly Dictionary<string, string> loginMacs = new Dictionary<string, string>();
        private readonly Dictionary<string, string> payments = new Dictionary<string, string>();
        private Session current;
        private ulong lastId = 900000;

        /// <summary>服务器数据（数据文件加上传的会员）</summary>
        public ServerData Data { get; private set; }

        /// <summary>上传的零售单</summary>
        public List<Order> Orders { get; } = new List<Order>();

        /// <summary>上传的挂单</summary>
        public List<RetailBillDrafEntity> Drafts { get; } = new List<RetailBillDrafEntity>();

        /// <summary>上传的交班记录</summary>
        public List<WorkShiftRequestEntity> WorkShifts { get; } = new List<WorkShiftRequestEntity>();

        /// <summary>会员储值记录</summary>
        public List<VipMemberRechargeRequestEntity> Recharges { get; } = new List<VipMemberRechargeRequestEntity>();

        /// <summary>会员消费记录</summary>
        public List<VipMemberConsumeRequestEntity> Consumes { get; } = new List<VipMemberConsumeRequestEntity>();

        /// <summary>收银机上报的客户端版本：按收银机ID</summary>
        public Dictionary<ulong, string> ClientVersions { get; } = new Dictionary<ulong, string>();

        /// <summary>次卡剩余次数：按会员卡ID，每卡按商品、SKU、单位各一行</summary>
        public Dictionary<ulong, List<VipNumbersInfo>> VipNumbers { get; } = new Dictionary<ulong, List<VipNumbersInfo>>();

        public CentralServer(int port, string dataFile)
        {
            Data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(dataFile));
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            int total;
            methods = new Dictionary<string, Func<NameValueCollection, WelreraResponse>>
            {
                ["central.auth.tokenverify"] = f => new TokenVerifyResponse { Response = new TokenResponse { EmployeeId = current.EmployeeId, ProfileId = Data.ProfileId, SignKey = "" } },
                ["central.baseinfo.getrebuildfalg"] = f => new GetRebuildFalgResponse { SysConfigMode = new SysConfigDataEntity { SubName = "rebuildflag", SubValue = Data.RebuildFlag, SubComment = "" } },
                ["central.baseinfo.getstoreid"] = f => new GetStoreIDResponse { StoreID = Data.Users.First(u => u.EmployeeId == current.EmployeeId).StoreId },
                ["central.baseinfo.getstores"] = f => new GetStoresResponse { StorePoses = Page(Data.Stores.Where(s => Id(f, "storeid") == 0 || s.StoreID == Id(f, "storeid")), f, out total), TotalResults = total },
                ["central.baseinfo.getforbidinfo"] = f => new GetForbidInfoResponse { forbids = Page(Data.Forbids, f, out total), TotalResults = total },
                ["central.baseinfo.getretailuserpermissions"] = f => new UserPermissionsResponse { UserPermissionsList = Since(Data.Permissions, f).ToList() },
                ["central.baseinfo.getsysconfigdata"] = f => new SysConfigDataResponse { SysConfigList = Data.SysConfig },
                ["central.baseinfo.paymenttypes"] = f => new PaymentTypesResponse { PaymentTypeList = Since(Data.PaymentTypes, f).ToList(), Atypef2fPayList = Data.F2fPays },
                ["central.baseinfo.retailrule"] = f => Data.RetailRule,
                ["central.baseinfo.getpointsrule"] = f => Data.PointsRule,
                ["central.baseinfo.ptypeprop"] = f => new PtypePropResponse { ptypePropList = Since(Data.PTypeProps, f).ToList() },
                ["central.baseinfo.getbarcodeptype"] = f => new GetBarCodePtypeResponse { BarCodeScaleEntity = Page(Data.ScalePTypes, f, out total), TotalResults = total },
                ["central.baseinfo.checksnnousedtype"] = CheckSnnoUsedType,
                ["central.baseinfo.getsnnos"] = GetSnnos,
                ["central.baseinfo.retailloginstatus"] = LoginStatus,
                ["central.employeeinfo.getemployees"] = f => new EmployeeInfoResponse { Employees = Page(Data.Employees, f, out total), TotalResults = total },
                ["central.promo.geterppromos"] = f => new ErpPromosResponse { Promos = Page(Data.Promos, f, out total), TotalResults = total },
                ["central.promo.getpromos"] = GetPromos,
                ["central.ptype.getcombos"] = f => new GetCombosResponse { Combos = Page(Data.Combos, f, out total), TotalResults = total },
                ["central.ptype.getptypebysnno"] = GetPtypeBySnno,
                ["central.ptype.getrefundptypebysnno"] = GetRefundPtypeBySnno,
                ["central.ptype.getptypelimitscopegetptypelimitscope"] = f => new GetPTypeLimitScopeResponse { PTypeLimitScopes = Page(Data.LimitScopes, f, out total), TotalResults = total },
                ["central.ptype.getptypepropvalues"] = f => new GetPTypePropValuesResponse { PTypePropValues = Page(Data.PTypePropValues, f, out total), TotalResults = total },
                ["central.ptype.getptypescount"] = f => new GetPTypesCountResponse { PTypesCount = Since(Data.PTypes, f).Count(), TotalResults = Since(Data.PTypes, f).Count() },
                ["central.ptype.getptypes"] = f => new GetPTypesResponse { PTypes = Page(Data.PTypes, f, out total), TotalResults = total },
                ["central.vipmember.getvipcards"] = f => new GetVipCardsResponse { VipCards = Page(Data.Members, f, out total).Select(ToVipCard).ToList(), TotalResults = total },
                ["central.vipmember.getvipmembercardtypes"] = f => new GetVipCardTypesResponse { CardTypes = Page(Data.CardTypes, f, out total), TotalResults = total },
                ["central.vipmember.getvipprice"] = f => new GetVipPriceResponse { list = Page(Data.VipPrices, f, out total), TotalResults = total, Status = true },
                ["central.vipmember.getvipmemberbyidwithviprules"] = f => new GetVipMemberByIdWithVipRulesResponse { VipMemberInfo = Data.Members.FirstOrDefault(m => m.VipMemberID == Id(f, "vipmemberid") || m.VipMemberCardID == Id(f, "usercardid")), VipRules = Data.MemberRules },
                ["central.vipmember.getvipmemberpaypassword"] = f => new VipMemberPayPassWordResponse { IsSuccess = true, CheckResult = Data.Members.Any(m => m.VipMemberCardID == Id(f, "vipcardid") && (!m.HasPassWord || m.PayPassWord == f["paypassword"])) },
                ["central.baseinfo.aliandwechatpay"] = Pay,
                ["central.baseinfo.searchaliandwechatpay"] = f => !payments.ContainsKey(f["outtradeno"] ?? "")
                    ? new SearchAliAndWechatPayResponse { IsError = true, ErrorCode = "TRADE_NOT_EXIST", ErrorMsg = "交易不存在" }
                    : new SearchAliAndWechatPayResponse { ApiType = payments[f["outtradeno"]], TradeStatus = payments[f["outtradeno"]] == "alipay" ? "TRADE_SUCCESS" : "SUCCESS" },
                ["central.clientversion.takenotesversion"] = f =>
                {
                    ClientVersions[Id(f, "posid")] = f["versionnumber"];
                    return new TakeNotesVersionResponse { Successed = true };
                },
                ["central.clientversion.updateclientversion"] = f => new ClientVersionResponse
                {
                    Version = Data.ClientVersion.Version, VersionNumber = Data.ClientVersion.VersionNumber, FileUrl = Data.ClientVersion.FileUrl, FileName = Data.ClientVersion.FileName,
                    FileMD5 = Data.ClientVersion.FileMD5, FileSHA1 = Data.ClientVersion.FileSHA1, Description = Data.ClientVersion.Description,
                    IsUpgrade = Data.ClientVersionForced && Data.ClientVersion.VersionNumber > (int)Id(f, "clientversion")
                },
                ["central.order.addorders"] = AddOrders,
                ["central.order.getorders"] = f => new GetOrdersResponse { Orders = Page(Orders.Where(o => IsOrderWanted(o, f)), f, out total), TotalResults = total },
                ["central.order.newsaveretailbilldraf"] = SaveDrafts,
                ["central.order.getretailbilldraf"] = f => new GetRetailBillDrafResponse { BillDraftList = Page(Drafts.Where(d => IsDraftWanted(d, f)), f, out total), TotalResults = total },
                ["central.order.updateretailbilldraf"] = f =>
                {
                    var codes = JsonConvert.DeserializeObject<List<ulong>>(f["vchcodelist"]);
                    var found = Drafts.Where(d => codes.Contains(d.VchCode)).ToList();
                    found.ForEach(d => d.IsCreatedBill = f["iscreatedbill"] == "true");
                    return new UpdateRetailBillDrafResponse { IsSuccess = found.Count > 0, TotalResults = found.Count };
                },
                ["central.vipmember.addvipmembers"] = AddMembers,
                ["central.vipmember.modifyvipmembers"] = ModifyMembers,
                ["central.vipmember.vipmemberconsume"] = Consume,
                ["central.vipmember.vipmemberrecharge"] = Recharge,
                ["central.vipmember.rollbackrecharge"] = RollBackRecharge,
                ["central.vipmember.rollbackreceipt"] = RollBackReceipt,
                ["central.vipcard.vipmemberrechargenumber"] = RechargeNumber,
                ["central.vipcard.vipmembersettlenumbers"] = SettleNumbers,
                ["central.vipcard.getvipmembernumbers"] = f => new GetVipMemberNumbersResponse
                {
                    VipNumInfo = VipNumbers.Where(c => Id(f, "vipcardid") == 0 || c.Key == Id(f, "vipcardid")).SelectMany(c => c.Value)
                        .Where(n => (Id(f, "ptypeid") == 0 || n.PTypeId == Id(f, "ptypeid")) && (Id(f, "skuid") == 0 || n.SkuId == Id(f, "skuid")) && (Id(f, "unit") == 0 || n.Unit == (int)Id(f, "unit"))).ToList()
                },
                ["central.workshift.addworkshift"] = f =>
                {
                    var list = JsonConvert.DeserializeObject<List<WorkShiftRequestEntity>>(f["workshifts"]);
                    WorkShifts.AddRange(list);
                    return new WorkShiftResponse { ResultType = SyncResultType.AllSuccessed, SuccessedIds = list.Select(w => w.LocalID).ToList(), FailedList = new List<SyncWorkShiftFailedEntity>() };
                },
            };
            AddStoreMethods();
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Handle(context));
                    }
                    catch (HttpListenerException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            // Stop before Close: under Mono, Close alone leaves IsListening true and the accept loop spinning.
            listener.Stop();
            listener.Close();
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            var server = new CentralServer(port, args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "centraldata.json"));
            server.Start();
            Console.WriteLine("Central server stand-in listening on http://127.0.0.1:" + port + "/ (address setting: http://127.0.0.1:" + port + "/api/); Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Handle(HttpListenerContext context)
        {
            string reply;
            try
            {
                var fields = HttpUtility.ParseQueryString(context.Request.Url.Query);
                if (context.Request.HttpMethod == "POST")
                {
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd(), Encoding.UTF8));
                    }
                }
                var name = context.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last().ToLowerInvariant();
                lock (this)
                {
                    reply = context.Request.HttpMethod != "POST" ? "central server stand-in"
                        : name == "retailtype" || name == "login" || name == "token" ? Auth(name, fields)
                        : Api(fields);
                }
            }
            catch (Exception ex)
            {
                reply = Error(500, ex.Message);
            }
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = reply.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// 授权接口：retailtype 查公司是否开通零售；login 校验公司、账号、明文密码后发一次性授权码；
        /// token 以授权码（auth_token）或刷新码（refresh_token）换 token，回复里 Response.Response 是 token 的 JSON 字符串。
        /// </summary>
        private string Auth(string name, NameValueCollection f)
        {
            var company = string.Equals(f["Companyname"], Data.CompanyName, StringComparison.OrdinalIgnoreCase);
            if (name == "retailtype")
            {
                return !company ? "未能找到对应的部署"
                    : Ok(new CheckHasPosResponse { HasPos = Data.HasPos, Message = Data.HasPos ? "" : "该账户未开通零售" });
            }
            if (name == "login")
            {
                var user = Data.Users.FirstOrDefault(u => string.Equals(u.Name, f["User"], StringComparison.OrdinalIgnoreCase) && u.Password == f["Password"]);
                if (!company || user == null)
                {
                    return Error(15, "产品、公司名、门店名,账号或密码错误");
                }
                var code = Guid.NewGuid().ToString("N");
                authCodes[code] = user.EmployeeId;
                return Ok(new LoginResponse { AuthCode = code });
            }
            ulong employeeId;
            var refreshed = sessions.FirstOrDefault(s => s.RefreshToken == f["authcode"] && s.RefreshExpires > DateTime.Now);
            if (f["GrantType"] == "refresh_token" && refreshed != null)
            {
                employeeId = refreshed.EmployeeId;
            }
            else if (f["GrantType"] != "auth_token" || f["authcode"] == null || !authCodes.TryGetValue(f["authcode"], out employeeId))
            {
                return JsonConvert.SerializeObject(new { IsError = true, ErrorCode = 15, errormessage = "授权码无效或已过期" });
            }
            authCodes.Remove(f["authcode"]);
            var now = DateTime.Now;
            var session = new Session
            {
                EmployeeId = employeeId,
                Token = Guid.NewGuid().ToString("N"),
                RefreshToken = Guid.NewGuid().ToString("N"),
                Expires = now.AddSeconds(Data.TokenSeconds),
                RefreshExpires = now.AddSeconds(Data.RefreshSeconds)
            };
            sessions.Add(session);
            var token = new
            {
                AppKey = f["appkey"],
                TimeStamp = now.ToString("yyyy-MM-dd HH:mm:ss"),
                Auth_Token = session.Token,
                Refresh_Token = session.RefreshToken,
                Expires_In = Data.TokenSeconds,
                Re_Expires_In = Data.RefreshSeconds,
                Employee_Id = employeeId
            };
            return JsonConvert.SerializeObject(new { IsError = false, ErrorCode = 0, errormessage = "", Response = new { Response = JsonConvert.SerializeObject(token) } });
        }

        private string Api(NameValueCollection f)
        {
            var signed = f.AllKeys.Where(k => k != null && k != "sign").ToDictionary(k => k, k => f[k]);
            if (!string.Equals(WelreraUtils.SignRequest(signed, Data.SignKey), f["sign"], StringComparison.OrdinalIgnoreCase))
            {
                return Error(25, "签名错误");
            }
            current = sessions.FirstOrDefault(s => s.Token == f["token"] && s.Expires > DateTime.Now);
            // 最新版本查询不带 token（VersionBiz 只用应用密钥）
            if (current == null && f["method"] != "central.clientversion.updateclientversion")
            {
                return Error(15, "token无效或已过期");
            }
            Func<NameValueCollection, WelreraResponse> handler;
            return methods.TryGetValue(f["method"] ?? "", out handler) ? Ok(handler(f)) : Error(404, "不支持的方法:" + f["method"]);
        }

        private static string Ok(object response)
        {
            return JsonConvert.SerializeObject(new { RequestId = 1, IsError = false, ErrorCode = 0, ErrorMessage = (string)null, Response = response });
        }

        private static string Error(int code, string message)
        {
            return JsonConvert.SerializeObject(new { RequestId = 1, IsError = true, ErrorCode = code, ErrorMessage = message, Response = (object)null });
        }

        private static ulong Id(NameValueCollection f, string key)
        {
            ulong id;
            return ulong.TryParse(f[key], out id) ? id : 0;
        }

        /// <summary>
        /// 增量水位：lastsynctime 为 1970 年起的秒数（大于 1e11 时按毫秒），只回有 ModifiedTime/ModifyTime 且晚于它的记录；0 或缺省时全回
        /// </summary>
        private static IEnumerable<T> Since<T>(IEnumerable<T> items, NameValueCollection f)
        {
            long since;
            long.TryParse(f["lastsynctime"], out since);
            var time = typeof(T).GetProperties().FirstOrDefault(p => p.Name.Equals("ModifiedTime", StringComparison.OrdinalIgnoreCase) || p.Name == "ModifyTime");
            if (since <= 0 || time == null)
            {
                return items;
            }
            var from = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(since > 100000000000 ? since / 1000d : since).ToLocalTime();
            return items.Where(x => (time.GetValue(x) as DateTime? ?? DateTime.MaxValue) > from);
        }

        /// <summary>
        /// 分页：pageno 从 1 起，pagesize 缺省为全部；total 为符合水位的总记录数
        /// </summary>
        private static List<T> Page<T>(IEnumerable<T> items, NameValueCollection f, out int total)
        {
            var list = Since(items, f).ToList();
            total = list.Count;
            var size = (int)Id(f, "pagesize");
            size = size > 0 ? size : Math.Max(total, 1);
            return list.Skip((Math.Max((int)Id(f, "pageno"), 1) - 1) * size).Take(size).ToList();
        }

        /// <summary>
        /// 零售单查询：appendtype 为要开的单据类型，销售（12）与退货（13）都查销售单，其它按该类型，0 不限；storeid 为 0 时不限门店；
        /// 有单号时按单号，否则按 startdate～enddate
        /// </summary>
        private static bool IsOrderWanted(Order order, NameValueCollection f)
        {
            var type = Id(f, "appendtype") == 13 ? 12 : (int)Id(f, "appendtype");
            if ((type != 0 && order.OrderType != type) || (Id(f, "storeid") != 0 && order.StoreId != Id(f, "storeid")))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(f["localnumber"]))
            {
                return string.Equals(order.LocalNumber, f["localnumber"], StringComparison.OrdinalIgnoreCase);
            }
            DateTime start, end;
            return (!DateTime.TryParse(f["startdate"], out start) || order.CreateTime >= start)
                && (!DateTime.TryParse(f["enddate"], out end) || end <= start || order.CreateTime <= end);
        }

        private static VipCard ToVipCard(Customer member)
        {
            var card = JsonConvert.DeserializeObject<VipCard>(JsonConvert.SerializeObject(member));
            card.VipCardId = member.VipMemberCardID;
            // 这里的会员都是收银台本地开的卡（平台 -1 本地），Customer 没有平台字段
            card.PlatformType = -1;
            return card;
        }

        /// <summary>
        /// 单点登录：记下每个账号最近上报的机器（MacIp），交班（logintype 2）清除；别的机器查询时 LoginStatus 为 0
        /// </summary>
        private WelreraResponse LoginStatus(NameValueCollection f)
        {
            var user = f["username"] ?? "";
            if (f["logintype"] == "2")
            {
                loginMacs.Remove(user);
            }
            else if (!loginMacs.ContainsKey(user))
            {
                loginMacs[user] = f["macip"];
            }
            var mac = loginMacs.ContainsKey(user) ? loginMacs[user] : f["macip"];
            return new RetailLoginStatusResponse { Id = current.EmployeeId, UserName = user, MacIp = mac, LoginTime = DateTime.Now, LoginStatus = string.Equals(mac, f["macip"], StringComparison.OrdinalIgnoreCase) ? 1 : 0 };
        }

        /// <summary>
        /// 付款码支付：微信码（10-15 开头 18 位）或支付宝码（25-30 开头 16-24 位）即付款成功并记下订单号，其它码拒绝
        /// </summary>
        private WelreraResponse Pay(NameValueCollection f)
        {
            var code = f["authcode"] ?? "";
            // Only the shape of the code is checked, and no payment service is called, so every
            // matching code counts as paid at once. A real Alipay or WeChat Pay barcode charge can
            // also be declined, or left waiting for the buyer to confirm.
            var type = Regex.IsMatch(code, "^1[0-5][0-9]{16}$") ? "weixinpay" : Regex.IsMatch(code, "^(2[5-9]|30)[0-9]{14,22}$") ? "alipay" : null;
            if (type == null)
            {
                return new F2fPayResponse { IsError = true, ErrorCode = "AUTH_CODE_INVALID", ErrorMsg = "付款码无效" };
            }
            payments[f["outtradeno"] ?? ""] = type;
            return new F2fPayResponse { ApiType = type, TransOrderId = "T" + (++lastId), Path = "" };
        }

        /// <summary>
        /// 挂单：未制单，按门店（0 为不限）、单号（包含即可）和 begindate～enddate（到秒）筛选
        /// </summary>
        private static bool IsDraftWanted(RetailBillDrafEntity draft, NameValueCollection f)
        {
            DateTime start, end;
            return !draft.IsCreatedBill && (Id(f, "storeid") == 0 || draft.StoreID == Id(f, "storeid"))
                && (draft.Number ?? "").IndexOf(f["number"] ?? "", StringComparison.OrdinalIgnoreCase) >= 0
                && (!DateTime.TryParse(f["begindate"], out start) || draft.Date >= start)
                && (!DateTime.TryParse(f["enddate"], out end) || draft.Date < end.AddSeconds(1));
        }

        /// <summary>
        /// 保存挂单：没有单据编号的分配新编号，已有的（再次挂起的取单）替换原单；按上传顺序回单据编号
        /// </summary>
        private WelreraResponse SaveDrafts(NameValueCollection f)
        {
            var list = JsonConvert.DeserializeObject<List<RetailBillDrafEntity>>(f["billdraftlst"]);
            foreach (var draft in list)
            {
                draft.VchCode = draft.VchCode == 0 ? ++lastId : draft.VchCode;
                Drafts.RemoveAll(d => d.VchCode == draft.VchCode);
                Drafts.Add(draft);
            }
            return new NewSaveRetailBillDrafResponse { SuccessedBills = list.Select(d => new DraftBillEntity { VchCode = d.VchCode }).ToList(), TotalResults = list.Count };
        }

        private WelreraResponse AddOrders(NameValueCollection f)
        {
            var list = JsonConvert.DeserializeObject<List<Order>>(f["orders"]);
            Orders.RemoveAll(o => list.Any(n => n.LocalNumber == o.LocalNumber));
            Orders.AddRange(list);
            return new AddOrdersResponse { ResultType = SyncResultType.AllSuccessed, SuccessedIds = list.Select(o => o.LocalNumber).ToList(), FailedList = new List<SyncOrderFailedEntity>() };
        }

        /// <summary>
        /// 新增会员：分配会员ID、会员卡ID（卡号为空时用卡ID），回本地ID与之对应
        /// </summary>
        private WelreraResponse AddMembers(NameValueCollection f)
        {
            var added = new List<AddCustomerRes>();
            foreach (var member in JsonConvert.DeserializeObject<List<Customer>>(f["body"]))
            {
                var localId = member.ID;
                member.ID = member.VipMemberID = ++lastId;
                member.VipMemberCardID = ++lastId;
                member.Number = string.IsNullOrEmpty(member.Number) ? member.VipMemberCardID.ToString() : member.Number;
                member.ModifiedTime = DateTime.Now;
                Data.Members.Add(member);
                added.Add(new AddCustomerRes { ID = localId, VipMemberID = member.VipMemberID, VipMemberCardID = member.VipMemberCardID, Number = member.Number, ModifiedTime = member.ModifiedTime });
            }
            return new AddVipMembersResponse { ResultType = SyncResultType.AllSuccessed, SuccessedList = added, FailedList = new List<SyncCustomerFailedEntity>() };
        }

        private WelreraResponse ModifyMembers(NameValueCollection f)
        {
            var failed = new List<SyncCustomerFailedEntity>();
            foreach (var member in JsonConvert.DeserializeObject<List<Customer>>(f["body"]))
            {
                var index = Data.Members.FindIndex(m => m.VipMemberCardID == member.VipMemberCardID);
                if (index < 0)
                {
                    failed.Add(new SyncCustomerFailedEntity { ID = member.ID, FailedType = 1, SyncMessage = "会员不存在" });
                    continue;
                }
                member.ID = Data.Members[index].ID;
                member.ModifiedTime = DateTime.Now;
                Data.Members[index] = member;
            }
            return new ModifyVipMembersResponse { ResultType = failed.Count > 0 ? SyncResultType.PartSuccessed : SyncResultType.AllSuccessed, FailedInfo = failed };
        }

        /// <summary>
        /// 会员消费：余额加上 Balance（消费时为负），积分加上 Points 减去 PointsExChange；会员卡不存在的记为失败
        /// </summary>
        private WelreraResponse Consume(NameValueCollection f)
        {
            var response = new VipMemberConsumeResponse { successIdList = new List<string>(), failedList = new List<VipMemberConsumeRequestEntity>() };
            foreach (var item in JsonConvert.DeserializeObject<List<VipMemberConsumeRequestEntity>>(f["body"]))
            {
                var member = Data.Members.FirstOrDefault(m => m.VipMemberCardID == item.VipCardId);
                if (member == null)
                {
                    response.failedList.Add(item);
                    continue;
                }
                member.Balance += item.Balance;
                member.Points += item.Points - item.PointsExChange;
                member.ModifiedTime = DateTime.Now;
                Consumes.Add(item);
                response.successIdList.Add(item.ClientId);
                response.CardBalanceTotal = member.Balance;
                response.CardIntergalTotal = member.Points;
                response.ClientId = item.ClientId;
            }
            response.isSuccess = response.failedList.Count == 0;
            response.ResultType = response.isSuccess ? SyncResultType.AllSuccessed : SyncResultType.PartSuccessed;
            return response;
        }

        /// <summary>
        /// 会员储值：余额加上储值金额与赠送金额，记下收款单，回单号与小票号
        /// </summary>
        private WelreraResponse Recharge(NameValueCollection f)
        {
            var response = new VipMemberRechargeResponse { successIdList = new List<string>(), failedList = new List<VipMemberRechargeRequestEntity>(), VipReturnOrderInfoList = new List<VipReturnOrderInfo>() };
            foreach (var item in JsonConvert.DeserializeObject<List<VipMemberRechargeRequestEntity>>(f["body"]))
            {
                var member = Data.Members.FirstOrDefault(m => m.VipMemberID == item.VipMemberId && (item.VipCardId == 0 || m.VipMemberCardID == item.VipCardId));
                if (member == null)
                {
                    response.failedList.Add(item);
                    continue;
                }
                member.Balance += item.Balance + item.FavorableBalance;
                member.ModifiedTime = DateTime.Now;
                Recharges.Add(item);
                response.successIdList.Add(item.OrderId);
                var id = ++lastId;
                Receipts.Add(new RechargeReceipt { VchCode = id, Ordercode = "CZ" + id, VipCardId = member.VipMemberCardID, Balance = item.Balance + item.FavorableBalance });
                response.VipReturnOrderInfoList.Add(new VipReturnOrderInfo { Ordercode = "CZ" + id, ClientId = id.ToString() });
            }
            response.isSuccess = response.failedList.Count == 0;
            response.ResultType = response.isSuccess ? SyncResultType.AllSuccessed : SyncResultType.AllFailed;
            response.error_msg = response.isSuccess ? "" : "会员不存在";
            return response;
        }

        /// <summary>
        /// 次卡充值：会员（vipcardextid 不为 0 时还须是该卡）的该商品、SKU、单位一行加上充值次数与金额，没有该行时新建，记下收款单，回单号与小票号
        /// </summary>
        private WelreraResponse RechargeNumber(NameValueCollection f)
        {
            var member = Data.Members.FirstOrDefault(m => m.VipMemberID == Id(f, "vipmemberid") && (Id(f, "vipcardextid") == 0 || m.VipMemberCardID == Id(f, "vipcardextid")));
            if (member == null)
            {
                return new VipMemberRechargeNumberResponse { isSuccess = false, Message = "会员不存在" };
            }
            if (!VipNumbers.ContainsKey(member.VipMemberCardID))
            {
                VipNumbers[member.VipMemberCardID] = new List<VipNumbersInfo>();
            }
            var line = VipNumbers[member.VipMemberCardID].FirstOrDefault(n => n.PTypeId == Id(f, "ptypeid") && n.SkuId == Id(f, "skuid") && n.Unit == (int)Id(f, "unit"));
            if (line == null)
            {
                line = new VipNumbersInfo { NumberItemId = ++lastId, PTypeId = Id(f, "ptypeid"), SkuId = Id(f, "skuid"), Unit = (int)Id(f, "unit") };
                VipNumbers[member.VipMemberCardID].Add(line);
            }
            decimal total;
            decimal.TryParse(f["rechargetotal"], out total);
            line.NowNumbers += (int)Id(f, "rechargenumber");
            line.NowTotal += total;
            line.NumberPrice = line.NowNumbers == 0 ? 0 : line.NowTotal / line.NowNumbers;
            // 替身不另记累计充值，总次数与总金额回当前值
            var detail = new VipNumberDetail { Ptypeid = line.PTypeId, Skuid = line.SkuId, Unit = line.Unit, NumberPrice = line.NumberPrice, NowNumber = line.NowNumbers, NowTotal = line.NowTotal, AllNumber = line.NowNumbers, AllTotal = line.NowTotal };
            var id = ++lastId;
            Receipts.Add(new RechargeReceipt { VchCode = id, Ordercode = "CC" + id, VipCardId = member.VipMemberCardID, Line = line, Numbers = (int)Id(f, "rechargenumber"), Total = total });
            return new VipMemberRechargeNumberResponse { isSuccess = true, Message = "", VipNumDetail = detail, Ordercode = "CC" + id, ClientId = id.ToString() };
        }

        private class Session
        {
            public ulong EmployeeId;
            public string Token;
            public string RefreshToken;
            public DateTime Expires;
            public DateTime RefreshExpires;
        }
    }
}
