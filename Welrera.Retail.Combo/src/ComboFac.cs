/*
 * Builds one instance of every type in the assembly of this factory's runtime type whose interface
 * list contains ICombo. Each match is created through its parameterless constructor, and the
 * instances are returned in the order the assembly reports its types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Combo
{
    /// <summary>
    /// 工厂
    /// </summary>
    public class ComboFac
    {
        /// <summary>
        /// 创建所有的套餐执行器
        /// </summary>
        public List<ICombo> CreateComboExecuteList()
        {
            var types = GetType().Assembly.GetTypes();
            List<ICombo> comboExecuteList = new List<ICombo>();//定义一个接口集合
            //一、遍历本dll的所有类型
            foreach (var type in types)
            {
                //1、获取接口
                var comboGenericInterfaces = type.GetInterfaces();//获取当前类的接口
                if (comboGenericInterfaces.Count() < 1)
                {
                    continue;
                }
                bool isType = false;
                foreach (var genericType in comboGenericInterfaces)//遍历当前类的接口
                {
                    // GetInterfaces also reports inherited interfaces, so a subclass of an ICombo
                    // type, or a type implementing an interface derived from ICombo, matches as
                    // well.
                    if (genericType ==typeof(ICombo))//判断接口是否为ICombo
                    {
                        isType = true;
                    }
                }
                if (isType)
                {
                    // Precondition: each matching type must be concrete with a public
                    // parameterless constructor, or CreateInstance throws and no list is returned.
                    ICombo comboExecute = (ICombo)Activator.CreateInstance(type);//类实例化为接口
                    comboExecuteList.Add(comboExecute);
                }
            }
            return comboExecuteList;
        }
    }
}
