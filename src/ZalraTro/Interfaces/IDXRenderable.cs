/*
 * Sets the contract for drawable items held in a parent and child tree. Items build a cache and
 * draw into a DrawContext. They hit-test by point or by window into a shared pick list and key
 * lookup. They export and parse XML and exchange values through property bags. The interface adds
 * IsRoot and IsMoving flags to IDXRenderablePublic and IDisposable.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace ZalraTro.Interfaces
{
    public interface IDXRenderable : IDXRenderablePublic, IDisposable
    {
        bool IsRoot { get; set; }

        bool IsCached();

        void createCache(DrawContext context);

        /// <summary>
        /// drawCache and draw both return a dxRECT, while createCache returns nothing.
        /// </summary>
        dxRECT drawCache(DrawContext context);

        dxRECT draw(DrawContext context);

        int getObjectId();

        void updateDrawingParameter(DrawParameter param);

        string exportXML(int tabDepth, Dictionary<IDXComponentCallback, IDXComponentCallback> filter);

        string exportEmbeddedXML(int tabDepth);

        /// <summary>
        /// pickWindow and pick share the same list and key-to-item lookup, so one dictionary can
        /// collect results across calls.
        /// </summary>
        void pickWindow(dxRECT window, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup);

        void pick(double xScreen, double yScreen, List<IDXRenderable> pickList, Dictionary<string, IDXRenderable> pickLookup, GraphicEngine g);

        void find(string name, List<IDXComponentCallback> found);

        double getPickweight(double xScreen, double yScreen);

        double getLastPickweight();

        string getObjectKey();

        dxRECT getScreenRECT();

        void destructor();

        List<IDXRenderable> getChildren();

        void remove(IDXRenderable o);

        void fillPropertyBag(int action, dxPropertyBag bag);

        void emptyPropertyBag(int action, dxPropertyBag bag);

        bool parseXML(IopenBELNONORXmlNode xml);

        bool IsMoving { get; set; }
    }
}
