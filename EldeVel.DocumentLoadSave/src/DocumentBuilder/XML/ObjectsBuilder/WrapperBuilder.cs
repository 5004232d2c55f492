/*
 * Builds a Wrapper holding a list of ObjectWithProperties. Both the empty value and a freshly
 * created instance start with an empty list rather than null.
 */
using System.Xml;
using EldeVel.Model.Abstractions;
using System;
using System.Collections.Generic;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class WrapperBuilder : BaseBuilder<Wrapper>
    {
        protected override Wrapper BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            Wrapper lResult;
            lResult = base.BuildObjectInternal(pBuilderArgs, node);
            // The whole node, not a child, is read as the list, and the result replaces the list
            // the instance was created with.
            lResult.Object = GetNodeValue<List<ObjectWithProperties>>(pBuilderArgs, node);
            return lResult;
        }
        protected override Wrapper GetEmptyValue()
        {
            return new Wrapper(new List<ObjectWithProperties>());
        }
        protected override Wrapper CreateInstance()
        {
            return new Wrapper(new List<ObjectWithProperties>());
        }
    }
}
