/*
 * Serializable shapes for a printed bill. BillData carries a report name and number, master fields
 * that already hold their values, detail column definitions, and DetailData, whose rows are
 * string-to-string dictionaries.
 */
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Common {

    /// <summary>
    /// 自定义字段类
    /// </summary>
    [Serializable]
    public class ReportField {
        public ReportField(string name, string dataField) {
            this.name = name;
            this.dataField = dataField;
        }
        public string name;
        public string dataField;
    }

    /// <summary>
    /// 已填充数据的自定义字段类
    /// </summary>
    [Serializable]
    public class MasterField : ReportField {
        /// <summary>
        /// Adds the filled-in value to the name and data field kept by ReportField.
        /// </summary>
        public MasterField(string name, string dataField, string value)
            : base(name, dataField) {

            this.value = value;
        }
        public string value;
    }

    /// <summary>
    /// 打印字段类
    /// </summary>
    [Serializable]
    public class DetailField : ReportField {
        public DetailField(string name, string dataField)
            : base(name, dataField) {
        }
    }

    [Serializable]
    public class DetailData {
        public DetailData() {
        }
        /// <summary>
        /// itemCount is stored separately and is never derived from itemList here, so whoever fills
        /// DetailData must keep the two consistent.
        /// </summary>
        public int itemCount;
        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        public IList<IDictionary<string, string>> itemList;
    }

    [Serializable]
    public class BillData {
        public string reportName {
            get; set;
        }
        public int reportNumber {
            get; set;
        }
        public MasterField[] masterFields {
            get; set;
        }
        public DetailField[] detailFields {
            get; set;
        }
        public DetailData detailData {
            get; set;
        }

    }
}
