-- Local database of the retail client (assets/BFRetailInit.db is made from this file with sqlite3).
-- Ids are TEXT (decimal UInt64 values can exceed the signed 64-bit range); no AUTOINCREMENT, so the
-- rebuild routines can drop and re-create every table from sqlite_master. Columns written only by SQL
-- (not by an entity) are NOT NULL DEFAULT 0.

CREATE TABLE BF_SysConfig (
    ID TEXT PRIMARY KEY,
    ConfigName TEXT,
    ConfigValue TEXT,
    ConfigComment TEXT,
    ModifiedTime DATETIME,
    CompanyId TEXT
);

CREATE TABLE BF_Shortcut (
    ID TEXT PRIMARY KEY,
    DefaultKey TEXT,
    KeyBoard TEXT,
    FunctionName TEXT,
    KeyTxt TEXT,
    KeyType INTEGER,
    CreateTime DATETIME
);

CREATE TABLE BF_LocalCompany (
    ID TEXT PRIMARY KEY,
    CompanyName TEXT,
    CreateTime DATETIME
);

CREATE TABLE BF_SysInit (
    ID TEXT PRIMARY KEY,
    ProfileId TEXT,
    CompanyName TEXT,
    CompanyId TEXT,
    StoreId TEXT,
    POSId TEXT,
    ModifiedTime DATETIME,
    InitStatus INTEGER,
    ProductType INTEGER
);

CREATE TABLE BF_Operator (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    CompanyName TEXT,
    FullName TEXT,
    LoginPass TEXT,
    AuthToken TEXT,
    RefreshToken TEXT,
    TokenExpires DATETIME,
    ReExpiresTime DATETIME,
    IsStop BOOLEAN,
    LastLoginTime DATETIME,
    ModifiedTime DATETIME,
    AuthTime DATETIME
);

CREATE TABLE BF_Store (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    StoreName TEXT,
    StoreCode TEXT,
    IsStop BOOLEAN,
    IsDeleted BOOLEAN,
    MasterID TEXT,
    KTypeId TEXT,
    StorePass TEXT,
    ModifiedTime DATETIME
);

CREATE TABLE BF_POS (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    StoreID TEXT,
    POSCode TEXT,
    POSName TEXT,
    IsStop BOOLEAN,
    IsDeleted BOOLEAN,
    ModifiedTime DATETIME,
    IsSelfSale BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE BF_Employee (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    FullName TEXT,
    Name TEXT,
    NamePy TEXT,
    UserCode TEXT,
    Deleted BOOLEAN,
    IsStop BOOLEAN,
    ModifiedTime DATETIME,
    StoreId TEXT,
    IsPtypeLimit BOOLEAN,
    IsBtypeLimit BOOLEAN
);

CREATE TABLE BF_BaseInfo_forbid (
    Id INTEGER,
    CompanyId TEXT,
    Etypeid INTEGER,
    Roleid INTEGER,
    Xtype INTEGER,
    Xtypeid INTEGER
);

CREATE TABLE BF_ptypelimitscope (
    ID TEXT,
    CompanyID TEXT,
    PtypeId TEXT,
    EtypeId TEXT
);

CREATE TABLE BF_LoginuserPermissions (
    Id TEXT,
    CompanyId TEXT,
    EtypeId TEXT,
    Permissions TEXT
);

CREATE TABLE BF_PTypes (
    Id TEXT PRIMARY KEY,
    CompanyID TEXT,
    TypeID TEXT,
    ParID TEXT,
    FullName TEXT,
    ShortName TEXT,
    Standard TEXT,
    Type TEXT,
    Area TEXT,
    Unit1 TEXT,
    SalePrice NUMERIC,
    BargainPrice NUMERIC,
    Comment TEXT,
    IsStop BOOLEAN,
    IsDeleted BOOLEAN,
    UserCode TEXT,
    P_BarCode TEXT,
    ModifiedTime DATETIME,
    SnEnabled INTEGER,
    ProtectDays INTEGER,
    MinPrice NUMERIC,
    NamePy TEXT,
    Brand TEXT,
    IsWeight BOOLEAN,
    Pic_url TEXT
);

CREATE TABLE BF_PtypeSku (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    PTypeID TEXT,
    Prop1 TEXT,
    Prop2 TEXT,
    Prop3 TEXT,
    IsStop BOOLEAN,
    Deleted BOOLEAN
);

CREATE TABLE BF_PTypeUnitSku (
    Id TEXT,
    CompanyID TEXT,
    PTypeID TEXT,
    SkuID TEXT,
    Barcode TEXT,
    Unit INTEGER,
    UName TEXT,
    URate NUMERIC,
    SalePrice NUMERIC,
    BargainPrice NUMERIC,
    MinPrice NUMERIC,
    Vipprice NUMERIC
);

CREATE TABLE BF_PtypeUnitSkuBarcodes (
    Id TEXT,
    CompanyID TEXT,
    UnitSkuId INTEGER,
    FullBarcode TEXT
);

CREATE TABLE BF_PTypeProp (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    TypeID INTEGER,
    Title TEXT,
    Remark TEXT,
    Enabled BOOLEAN,
    ModifiedTime DATETIME
);

CREATE TABLE BF_PTypePropValue (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    PropID INTEGER,
    FullName TEXT,
    Deleted BOOLEAN,
    ModifiedTime DATETIME
);

CREATE TABLE BF_PTypeCombo (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    ComboCode TEXT,
    ComboName TEXT,
    ComboType INTEGER,
    Comment TEXT,
    Deleted BOOLEAN,
    Stoped BOOLEAN,
    IsPrintName BOOLEAN,
    TotalPrice NUMERIC,
    Volume NUMERIC,
    Weight NUMERIC,
    ModifiedTime DATETIME
);

CREATE TABLE BF_PTypeComboDetail (
    ID TEXT,
    CompanyID TEXT,
    ComboID TEXT,
    PTypeID TEXT,
    SkuID TEXT,
    Unit INTEGER,
    UnitRate NUMERIC,
    Qty NUMERIC,
    Price NUMERIC,
    Total NUMERIC,
    Stoped BOOLEAN,
    IsGift BOOLEAN
);

CREATE TABLE BF_VipPrice (
    Id TEXT PRIMARY KEY,
    CompanyId TEXT,
    PtypeId TEXT,
    Unit INTEGER,
    ModifiedTime DATETIME,
    FirstVipPrice NUMERIC,
    SecondVipPrice NUMERIC,
    ThirdVipPrice NUMERIC,
    FourthVipPrice NUMERIC,
    FifthVipPrice NUMERIC,
    StoreId TEXT
);

CREATE TABLE BF_BarCodeScalePtypes (
    ID INTEGER,
    CompanyId TEXT,
    PtypeId INTEGER,
    DepNo TEXT,
    InnerCode TEXT,
    UserCode TEXT,
    Price NUMERIC,
    Weight NUMERIC
);

CREATE TABLE BF_PaymentType (
    ID TEXT,
    CompanyID TEXT,
    FullName TEXT,
    Name TEXT,
    UserCode TEXT,
    Comment TEXT,
    Deleted BOOLEAN,
    IsStop BOOLEAN,
    IsShow BOOLEAN,
    CurrencyId TEXT,
    RowIndex INTEGER,
    ModifiedTime DATETIME
);

CREATE TABLE BF_AtypeF2fPay (
    ID TEXT,
    CompanyID TEXT,
    AtypeId TEXT,
    TenantName TEXT,
    TenantValue TEXT,
    IsUnionPay BOOLEAN
);

CREATE TABLE BF_CardType (
    ID TEXT PRIMARY KEY,
    CardTypeID TEXT,
    CompanyID TEXT,
    CardName TEXT,
    Discount NUMERIC,
    Comment TEXT,
    Deleted BOOLEAN,
    ModifiedTime DATETIME,
    CanDeposit BOOLEAN,
    CanIntegral BOOLEAN,
    PlatformType INTEGER,
    CardStartTime DATETIME,
    CardEndTime DATETIME,
    CardDays INTEGER,
    Remark TEXT,
    IsEnabled BOOLEAN,
    PreferenceWay INTEGER,
    VipPriceType INTEGER,
    CanUserRule BOOLEAN
);

CREATE TABLE BF_PointRule (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    UseRole BOOLEAN,
    CostPoints NUMERIC,
    GetMoney NUMERIC,
    CostMoney NUMERIC,
    GetPoints NUMERIC,
    ModifiedTime DATETIME,
    CardTypeId TEXT
);

CREATE TABLE BF_PointRulePtype (
    ID TEXT PRIMARY KEY,
    RuleId TEXT,
    CompanyID TEXT,
    PtypeId TEXT,
    UsedTotal NUMERIC,
    IntegralTotal NUMERIC
);

CREATE TABLE BF_CountChangeRule (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    RuleType INTEGER,
    HoldNum INTEGER,
    ModifiedTime DATETIME
);

CREATE TABLE BF_Customer (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    CustomerID TEXT,
    Number TEXT,
    CustomerName TEXT,
    PhoneNumber TEXT,
    CardNumber TEXT,
    HolderID TEXT,
    CardTypeID TEXT,
    Discount NUMERIC,
    Balance NUMERIC,
    Points NUMERIC,
    HandOutDate DATETIME,
    ValidDate DATETIME,
    CardStatus INTEGER,
    Deleted BOOLEAN,
    ModifiedTime DATETIME,
    NeedUpload BOOLEAN,
    UploadTime DATETIME,
    PlatformType INTEGER,
    EshopName TEXT,
    CreatorID TEXT,
    VipMemberId TEXT,
    RetryCount INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE BF_VipUserCard_store (
    Id TEXT PRIMARY KEY,
    CompanyId TEXT,
    StoreId INTEGER,
    VipCardId TEXT,
    LocalCusId TEXT
);

CREATE TABLE BF_RechargePayment (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    WorkID TEXT,
    PaymentTypeID TEXT,
    Total NUMERIC,
    AccountCode TEXT,
    CreatDate DATETIME,
    RechargeType INTEGER,
    RechargeSerialNumber TEXT
);

CREATE TABLE BF_PreStoreFee (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    WorkID TEXT,
    Total NUMERIC,
    CreateTime DATETIME
);

CREATE TABLE BF_Orders (
    ID TEXT PRIMARY KEY,
    IsLocalSaving BOOLEAN,
    VchCode TEXT,
    LocalNumber TEXT,
    CompanyID TEXT,
    WorkID TEXT,
    CreatorId TEXT,
    ETypeId TEXT,
    CustomerId TEXT,
    OrginalTotal NUMERIC,
    Total NUMERIC,
    SettleTotal NUMERIC,
    ChangeMoney NUMERIC,
    CreateTime DATETIME,
    IsDraft BOOLEAN,
    PrintTimes INTEGER,
    Preference NUMERIC,
    InputPreference NUMERIC,
    Discount NUMERIC,
    OrderType INTEGER,
    ReturnType INTEGER,
    OriginalOrderID TEXT,
    UploadStatus INTEGER,
    UploadTime DATETIME,
    IntegralExchange NUMERIC,
    IntegralAmount NUMERIC,
    BonusPoints NUMERIC,
    VipcardAmount NUMERIC,
    VipCardUploadStatus INTEGER,
    IsNumberCard BOOLEAN,
    WxOrderCode TEXT,
    Comment TEXT,
    RetryCount INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE BF_OrderDetail (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    OrderID TEXT,
    PTypeID TEXT,
    SkuID TEXT,
    Qty NUMERIC,
    Price NUMERIC,
    Discount NUMERIC,
    DpTotal NUMERIC,
    Total NUMERIC,
    Unit INTEGER,
    UnitRate NUMERIC,
    AssQty NUMERIC,
    AssPrice NUMERIC,
    OrderComboID TEXT,
    IsCombo BOOLEAN,
    IsGift BOOLEAN,
    SnEnabled INTEGER,
    Snno TEXT,
    Batchno TEXT,
    Producedate DATETIME,
    Expirationdate DATETIME,
    Prop3 TEXT,
    Prop2 TEXT,
    Prop1 TEXT,
    KTypeId TEXT,
    DisPrice NUMERIC,
    Comment TEXT,
    PTypeName TEXT,
    PromoDlyOrder TEXT,
    IsBarcodeScale BOOLEAN
);

CREATE TABLE BF_OrderPayments (
    Id TEXT PRIMARY KEY,
    CompanyID TEXT,
    OrderId TEXT,
    PaymentTypeID TEXT,
    Total NUMERIC,
    AccountCode TEXT
);

CREATE TABLE BF_OrderCombos (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    OrderID TEXT,
    ComboID TEXT,
    Qty NUMERIC,
    Price NUMERIC,
    Discount NUMERIC,
    DpTotal NUMERIC,
    Total NUMERIC
);

CREATE TABLE BF_SysNumber (
    ID TEXT PRIMARY KEY,
    TypeID INTEGER,
    Prefix TEXT,
    TodayStr TEXT,
    CurNumber INTEGER,
    CompanyID TEXT
);

CREATE TABLE BF_WorkShifts (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    StoreID TEXT,
    POSId TEXT,
    ETypeID TEXT,
    ETypeName TEXT,
    WorkStatus INTEGER,
    StartTime DATETIME,
    EndTime DATETIME,
    SaleCount INTEGER,
    SaleTotal NUMERIC,
    ReturnCount INTEGER,
    ReturnTotal NUMERIC,
    UploadStatus INTEGER,
    UploadTime DATETIME,
    ChangeTotal NUMERIC,
    ChangeCount INTEGER,
    IniCash NUMERIC,
    InCash NUMERIC,
    OutCash NUMERIC,
    RetryCount INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE BF_WorkShift_InOutCash (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    WorkShiftID TEXT,
    Type BOOLEAN,
    Cash NUMERIC,
    InOutTime DATETIME,
    UploadTime DATETIME,
    UploadStatus CHAR(1),
    RetryCount INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE BF_CashboxInMoney (
    ID INTEGER,
    GlobalMoney NUMERIC,
    WorkID TEXT
);

CREATE TABLE BF_Promotionndx (
    ID TEXT,
    CompanyID TEXT,
    Vchcode TEXT,
    Number TEXT,
    Name TEXT,
    MCode TEXT,
    Type INTEGER,
    ResultType INTEGER,
    Stores TEXT,
    IsStop BOOLEAN,
    Stoped BOOLEAN NOT NULL DEFAULT 0,
    Deleted BOOLEAN,
    AllPos BOOLEAN,
    AllPtype BOOLEAN,
    UseDate BOOLEAN,
    UseTime BOOLEAN,
    PromoStartDate DATETIME,
    PromoEndDate DATETIME,
    PromoStartTime DATETIME,
    PromoEndTIme DATETIME,
    PromoDays TEXT,
    PromoDayType INTEGER,
    VipuseType INTEGER,
    Limitptypecount INTEGER,
    CreateTime DATETIME,
    ModifyTime DATETIME
);

CREATE TABLE BF_PromotionDly (
    CompanyID TEXT,
    Vchcode TEXT,
    Dlyorder TEXT,
    Num NUMERIC,
    Discount NUMERIC,
    Preference NUMERIC,
    Total NUMERIC,
    GiveawayId TEXT,
    GiveawayNum NUMERIC,
    GiveawayPrice NUMERIC,
    Summary TEXT
);

CREATE TABLE BF_PromotionPlan (
    CompanyID TEXT,
    PlanId TEXT,
    Vchcode TEXT,
    PtypeId TEXT,
    Num NUMERIC,
    Price NUMERIC,
    Total NUMERIC,
    Unit INTEGER,
    Comment TEXT
);

CREATE TABLE BF_PromotionStores (
    Id TEXT,
    CompanyID TEXT,
    Vchcode TEXT,
    StoreId TEXT
);

CREATE TABLE BF_RetailPromotionRule (
    Id INTEGER,
    CompanyId INTEGER,
    RuleName TEXT,
    UserCode TEXT,
    IsVipMember BOOLEAN,
    StartTime DATETIME,
    EndTime DATETIME,
    IsStop BOOLEAN,
    RuleType INTEGER,
    WayType INTEGER,
    IsAllPtype BOOLEAN,
    InputNo INTEGER,
    ModifyTime DATETIME,
    CreateTime DATETIME,
    CanVipDiscount BOOLEAN,
    RuleBusiness INTEGER,
    Promodays TEXT,
    Rulesort INTEGER,
    LimitPtypeCount INTEGER
);

CREATE TABLE BF_RetailPromotionPtype (
    Id INTEGER,
    RuleId INTEGER,
    PtypeId INTEGER,
    CompanyId INTEGER,
    OptimalPrice NUMERIC
);

CREATE TABLE BF_RetailPromotionWay (
    Id INTEGER,
    Ruleid INTEGER,
    LimitTotalNum INTEGER,
    LimitTotalPrice NUMERIC,
    Message TEXT,
    Discount NUMERIC,
    Preference NUMERIC,
    CompanyId INTEGER
);

CREATE TABLE BF_RetailPromotionStore (
    Id INTEGER,
    Storeid INTEGER,
    Ruleid INTEGER,
    CompanyId INTEGER
);

CREATE TABLE BF_SyncCurrentStatus (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    TypeID INTEGER,
    IsRunning BOOLEAN,
    LastSyncTime DATETIME,
    LastBeginTime DATETIME,
    LastEndTime DATETIME,
    RunnedCount INTEGER
);

CREATE TABLE BF_SyncLogs (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    TypeID INTEGER,
    IsSuccessed BOOLEAN,
    StartTime DATETIME,
    CreateTime DATETIME,
    ResponseMsg TEXT,
    EndTime DATETIME
);

CREATE TABLE BF_ExceptionLog (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    UserID TEXT,
    UserName TEXT,
    LogType INTEGER,
    LogTitle TEXT,
    LogMessage TEXT,
    CreateTime DATETIME,
    UploadTime DATETIME,
    UploadStatus INTEGER
);

CREATE TABLE BF_OperatorEventLogs (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    WorkID TEXT,
    OperatorID TEXT,
    OperatorName TEXT,
    EventType TEXT,
    EventDescription TEXT,
    CreateTime DATETIME
);

CREATE TABLE BF_GridConfig (
    ID TEXT PRIMARY KEY,
    GID TEXT,
    CompanyID TEXT,
    ETypeID TEXT,
    ColumnName TEXT,
    IsVisable BOOLEAN,
    ModifiyTime DATETIME
);

CREATE TABLE BF_SyncInit (
    ID TEXT PRIMARY KEY,
    CompanyID TEXT,
    SyncType INTEGER,
    IsSuccessed BOOLEAN,
    CreateDate DATETIME
);

CREATE TABLE BF_GoodsStockBatch (
    Id TEXT PRIMARY KEY,
    PTypeId TEXT,
    KTypeId TEXT,
    ProduceDate DATETIME,
    ExpirationDate DATETIME,
    BatchNo TEXT,
    Position TEXT,
    Qty NUMERIC,
    CompanyId TEXT
);

CREATE TABLE BF_SerialnoStock (
    Id TEXT PRIMARY KEY,
    PTypeId TEXT,
    KTypeId TEXT,
    SnNo TEXT,
    SnRemark TEXT,
    UsedType INTEGER,
    CompanyId TEXT,
    Sn1 TEXT,
    Sn2 TEXT
);

CREATE TABLE BF_StorePrice (
    Id INTEGER,
    StoreId INTEGER,
    PtypeId INTEGER,
    Unit INTEGER,
    RetailPrice NUMERIC,
    BargainPrice NUMERIC,
    MinPrice NUMERIC,
    CompanyId INTEGER,
    ModifiedTime DATETIME
);
-- Seed rows. The code never inserts shortcuts: it loads every BF_Shortcut row and looks functions up by
-- FunctionName; KeyTxt is the text ResetToDefaultKey gives each DefaultKey. KeyType is the settings page's group:
-- 1 for the menu keys (the main window's menus and plug-in windows), 2 for the selling functions.

INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('1', 'Space', '', '结算', '空格', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('2', 'Escape', '', '重置', 'Esc', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('3', 'Multiply', '', '数量', '*', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('4', 'Divide', '', '单价', '/', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('5', 'Decimal', '', '折扣', '.', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('6', 'Control+S', '', '挂单', 'Ctrl+S', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('7', 'Control+Z', '', '取单', 'Ctrl+Z', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('8', 'Control+X', '', '移除商品', 'Ctrl+X', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('9', 'Control+F', '', '商品查询', 'Ctrl+F', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('10', 'Control+D', '', '整单折扣', 'Ctrl+D', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('11', 'Control+C', '', '会员选择', 'Ctrl+C', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('12', 'Control+Q', '', '移除会员', 'Ctrl+Q', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('13', 'Control+R', '', '开单退货', 'Ctrl+R', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('14', 'Control+A', '', '打印上一单', 'Ctrl+A', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('15', 'Subtract', '', '减少数量', '-', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('16', 'Add', '', '增加数量', '+', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('17', 'F1', '', '会员', 'F1', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('18', 'F2', '', '交班', 'F2', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('19', 'F3', '', '钱箱', 'F3', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('20', 'F4', '', '零售查询', 'F4', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('21', 'F5', '', '优惠', 'F5', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('22', 'F6', '', '营业员', 'F6', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('23', 'F7', '', '备注', 'F7', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('24', 'F8', '', '赠送', 'F8', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('25', 'F9', '', '次卡消费', 'F9', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('26', 'F10', '', '退货调单', 'F10', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('27', 'F11', '', '换货', 'F11', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('28', 'F12', '', '自提配送', 'F12', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('29', 'Back', '', '回退', 'Back', 2, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('30', 'Control+E', '', '出入库查询', 'Control+E', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('31', 'Control+B', '', '调拨管理', 'Control+B', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('32', 'Control+K', '', '门店库存查询', 'Control+K', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('33', 'Control+Y', '', '要货管理', 'Control+Y', 1, '2018-01-01 00:00:00');
INSERT INTO BF_Shortcut (ID, DefaultKey, KeyBoard, FunctionName, KeyTxt, KeyType, CreateTime) VALUES ('34', 'Control+O', '', '设置', 'Control+O', 1, '2018-01-01 00:00:00');

-- Local build number (ConfigValue, an integer) and display version (ConfigComment); read without a company.
INSERT INTO BF_SysConfig (ID, ConfigName, ConfigValue, ConfigComment, ModifiedTime, CompanyId) VALUES ('1', 'VersionNumber', '1', '1.0.0', '2018-01-01 00:00:00', NULL);
