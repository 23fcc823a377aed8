/*
 * Loads a page layout from an XML file into pages of blocks of positioned controls, then reshapes
 * it for output. Read streams the file once: each Page element starts a Page, each Bloc element
 * starts a Bloc, and each usable Control element becomes a Control in the most recently started
 * Bloc. It then drops blocks that have no controls. Each run of blocks whose tops stop rising is
 * moved onto a new page placed after the current one. Lines, shapes, rich text and text are then
 * clipped to the band between each block's MinHeight and MaxHeight. The title, landscape flag and
 * pages stay in fields, exposed through properties once Read returns; the remaining members fill
 * the CustomPlugIn contract.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Zalbebex.ImpExp.SDK;
namespace Zalbebex.ImprExt
{
    class ApiImprExt : CustomPlugIn
    {
        /// <summary>
        /// Set from the Edition element's Titre attribute; stays "" until Read meets an Edition
        /// start node.
        /// </summary>
        protected string titre = "";
        /// <summary>
        /// True unless the Edition element's Mode_Paysage attribute is exactly "0".
        /// </summary>
        protected bool paysage;
        /// <summary>
        /// Filled and rearranged by Read; each constructor creates it, so it is never null.
        /// </summary>
        protected List<Page> pages;

        public ApiImprExt()
        {
            pages = new List<Page>();
        }

        /// <summary>
        /// Like the other two constructors, only passes its arguments to the base class and creates
        /// an empty page list.
        /// </summary>
        public ApiImprExt(int XmlVersion, IConcentrator Concentrateur)
            : base(XmlVersion, Concentrateur)
        {
            pages = new List<Page>();
        }

        public ApiImprExt(int XmlVersion)
            : base(XmlVersion)
        {
            pages = new List<Page>();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see Read's changes and can alter
        /// the pages themselves.
        /// </summary>
        public List<Page> Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// Parsing and layout happen in one call: the page list is rebuilt from scratch, but titre
        /// and paysage keep their earlier values if the new file has no Edition element.
        /// </summary>
        public void Read(string xmlFile)
        {
            SaxReader sr = new SaxReader();
            // Clearing first means a second Read replaces the pages instead of appending to them.
            Pages.Clear();
            try
            {
                // p and b track the Page and Bloc being built, so nested elements attach to the
                // most recent start tag seen.
                Page p = null;
                Bloc b = null;
                sr.Load(xmlFile);
                while (sr.Read())
                {
                    if (sr.Name() == "Edition" && sr.IsStartNode())
                    {
                        titre = sr.GetAttribute("Titre");
                        paysage = !sr.GetAttribute("Mode_Paysage").Equals("0");
                    }
                    if (sr.Name() == "Page")
                    {
                        // A Page is added to the list only at its end tag, after all its blocks
                        // have been attached.
                        if (sr.IsStartNode()) p = new Page();
                        else if (sr.IsEndNode())
                            pages.Add(p);
                    }
                    if (sr.Name() == "Bloc")
                    {
                        if (sr.IsStartNode())
                        {
                            b = new Bloc();
                            // The block's Y attribute becomes its top edge; its bottom (MaxHeight)
                            // is worked out later from the next block's top.
                            b.MinHeight = Int32.Parse(sr.GetAttribute("Y"));
                        }
                        if (sr.IsEndNode()) p.Blocs.Add(b);
                    }
                    if (sr.Name() == "Control")
                    {
                        // Any exception while building one control, such as an attribute that does
                        // not parse as an integer or a Control met before any Bloc, drops only
                        // that control and reading goes on.
                        try
                        {
                            // These four types share one text constructor. Colours are Win32
                            // COLORREF integers turned into Color values by
                            // ColorTranslator.FromWin32, and an empty Texte yields no control.
                            if (sr.GetAttribute("Type") == "LABEL" || sr.GetAttribute("Type") == "FORMULE" || sr.GetAttribute("Type") == "CHAMP" || sr.GetAttribute("Type") == "RUBR")
                            {
                                if (sr.GetAttribute("Texte") != "")
                                    b.Controls.Add(
                                                   new Control(Int32.Parse(sr.GetAttribute("X")),
                                                                            Int32.Parse(sr.GetAttribute("Y")),
                                                                            Int32.Parse(sr.GetAttribute("W")),
                                                                            Int32.Parse(sr.GetAttribute("H")),
                                                                            sr.GetAttribute("Texte"),
                                                                            sr.GetAttribute("FontBold") == "1",
                                                                            false,
                                                                            sr.GetAttribute("FontUnderline") == "1",
                                                                            ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("FgColor"))),
                                                                            ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("BgColor"))),
                                                                            sr.GetAttribute("FontName"),
                                                                            Int32.Parse(sr.GetAttribute("FontSize")),
                                                                            sr.GetAttribute("Cadrage"),
                                                                            sr.GetAttribute("Format")

                                                                   )
                                                );
                            }
                            // When Texte differs from Src, the control is built from Src with
                            // position and size only. Otherwise a non-empty Texte is added as
                            // styled text with a fixed font, size 10, a transparent background and
                            // the fixed Cadrage value "2114".
                            if (sr.GetAttribute("Type") == "RTF")
                            {
                                if (sr.GetAttribute("Texte") != sr.GetAttribute("Src"))
                                    b.Controls.Add(
                                                   new Control(Int32.Parse(sr.GetAttribute("X")),
                                                                            Int32.Parse(sr.GetAttribute("Y")),
                                                                            Int32.Parse(sr.GetAttribute("W")),
                                                                            Int32.Parse(sr.GetAttribute("H")),
                                                                            sr.GetAttribute("Src")
                                                                   )
                                                );
                                else if (sr.GetAttribute("Texte") != "")
                                    b.Controls.Add(
                                                   new Control(Int32.Parse(sr.GetAttribute("X")),
                                                                            Int32.Parse(sr.GetAttribute("Y")),
                                                                            Int32.Parse(sr.GetAttribute("W")),
                                                                            Int32.Parse(sr.GetAttribute("H")),
                                                                            sr.GetAttribute("Texte"),
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("FgColor"))),
                                                                            Color.Transparent,
                                                                            "Arial",
                                                                            10,
                                                                            "2114",
                                                                            sr.GetAttribute("Format")
                                                                   )
                                                );
                            }
                            // A line carries a pen width from LargStylo and a foreground colour; a
                            // shape further down adds a background colour.
                            if (sr.GetAttribute("Type") == "LINE")
                                if (!IsContained(new Control(Int32.Parse(sr.GetAttribute("X")), Int32.Parse(sr.GetAttribute("Y")), Int32.Parse(sr.GetAttribute("W")), Int32.Parse(sr.GetAttribute("H")), Int32.Parse(sr.GetAttribute("LargStylo")), ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("FgColor"))))))
                                    b.Controls.Add(new Control(Int32.Parse(sr.GetAttribute("X")),
                                                                  Int32.Parse(sr.GetAttribute("Y")),
                                                                  Int32.Parse(sr.GetAttribute("W")),
                                                                  Int32.Parse(sr.GetAttribute("H")),
                                                                  Int32.Parse(sr.GetAttribute("LargStylo")),
                                                                  ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("FgColor")))
                                                       )
                                                );

                            if (sr.GetAttribute("Type") == "SHAPE")
                                if (!IsContained(new Control(Int32.Parse(sr.GetAttribute("X")), Int32.Parse(sr.GetAttribute("Y")), Int32.Parse(sr.GetAttribute("W")), Int32.Parse(sr.GetAttribute("H")), Int32.Parse(sr.GetAttribute("LargStylo")), ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("FgColor"))), ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("BgColor"))))))
                                    b.Controls.Add(new Control(Int32.Parse(sr.GetAttribute("X")),
                                                                  Int32.Parse(sr.GetAttribute("Y")),
                                                                  Int32.Parse(sr.GetAttribute("W")),
                                                                  Int32.Parse(sr.GetAttribute("H")),
                                                                  Int32.Parse(sr.GetAttribute("LargStylo")),
                                                                  ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("FgColor"))),
                                                                  ColorTranslator.FromWin32(Int32.Parse(sr.GetAttribute("BgColor")))

                                                       )
                                                );
                        }
                        catch { }
                    }
                }
                // Blocks without controls are dropped from every page, so the splitting and
                // clipping below only see blocks with content.
                sr.Close();
                List<Bloc> blocs;
                foreach (Page pg in pages)
                {
                    blocs = new List<Bloc>();
                    foreach (Bloc bl in pg.Blocs)
                    {
                        if (bl.Controls.Count > 0)
                            blocs.Add(bl);
                    }
                    pg.Blocs = blocs;
                }
                int id;
                List<Bloc> blocTemp = new List<Bloc>();
                int i = 0;
                Page pageCourante = null;

                // pages.Count is read again on each pass, so a page inserted at i + 1 is itself
                // scanned on the next pass and can be split again.
                for (i = 0; i < pages.Count; i++)
                {
                    pageCourante = pages[i];
                    // id points at the last block kept on this page; minBlocTemp is declared but
                    // not read.
                    id = 0;
                    int minBlocTemp = 0;

                    // Starting at 1 compares each block with the last kept one. A block whose top
                    // is strictly lower becomes the bottom of the kept block and is kept in turn.
                    // For tops 0, 200, 400, 100, 300, block 0 gets MaxHeight 200 and block 1 gets
                    // 400, then 100 is not above 400, so blocks 3 and 4 move.
                    for (int j = 1; j < pageCourante.Blocs.Count; j++)
                    {
                        if (pageCourante.Blocs[j].Controls.Count > 0)
                        {
                            if (pageCourante.Blocs[j].MinHeight > pageCourante.Blocs[id].MinHeight)
                            {
                                pageCourante.Blocs[id].MaxHeight = pageCourante.Blocs[j].MinHeight;
                                id = j;
                            }
                            else
                            {
                                // Once a block fails to rise, it and every block after it leave
                                // this page together, keeping their order.
                                for (int k = j; k < pageCourante.Blocs.Count; k++)
                                    blocTemp.Add(pageCourante.Blocs[k]);
                                break;
                            }
                        }
                    }
                    // The last kept block on a page gets no MaxHeight here and leaves this loop
                    // with 0.
                    Page nouvellePage = null;
                    if (blocTemp.Count > 0)
                    {
                        nouvellePage = new Page();
                        int decal = 0;

                        // Moved blocks and their controls are shifted up so the first moved block
                        // starts at 0. In the example, decal is 100, so tops 100 and 300 become 0
                        // and 200.
                        decal = blocTemp[0].MinHeight;
                        foreach (Bloc bloc in blocTemp)
                        {
                            foreach (Control ctl in bloc.Controls)
                            {
                                ctl.Y -= decal;
                            }
                            bloc.MinHeight -= decal;
                            // MaxHeight was never set on moved blocks, so 0 becomes negative here,
                            // for example -100; the <= 0 test below later replaces it.
                            bloc.MaxHeight -= decal;

                            nouvellePage.Blocs.Add(bloc);
                            // Removal walks blocTemp, not pageCourante.Blocs, so the block list
                            // being changed is not the one being enumerated.
                            pageCourante.Blocs.Remove(bloc);
                        }
                        pages.Insert(i + 1, nouvellePage);
                    }
                    // blocTemp is shared across pages and must be emptied before the next page's
                    // scan.
                    blocTemp.Clear();
                }
                // Edge lines made from shapes are gathered here and added after the loop over
                // bloc.Controls. Adding them inside that loop would change the list while foreach
                // enumerates it and throw InvalidOperationException.
                List<Control> shapeHautBasAlterne = new List<Control>();
                foreach (Page page in pages)
                {
                    foreach (Bloc bloc in page.Blocs)
                    {
                        // A block with no bottom gets twice its top: MinHeight 150 gives 300. A
                        // block at 0 stays at 0, so the MaxHeight > 0 tests below skip bottom
                        // clipping for it.
                        if (bloc.MaxHeight <= 0) bloc.MaxHeight = bloc.MinHeight * 2;
                        foreach (Control ctl in bloc.Controls)
                        {
                            if (ctl.Type == Control.ControlType.Line && ctl.W == 0)
                            {
                                // A vertical line (W 0) is clipped to its block. With Y 80, H 50
                                // and MinHeight 100, it becomes Y 100, H 30. As for text, the
                                // bottom is clipped only when MaxHeight is set.
                                if (ctl.Y < bloc.MinHeight)
                                {
                                    ctl.H = (ctl.Y + ctl.H) - bloc.MinHeight;
                                    ctl.Y = bloc.MinHeight;
                                }
                                if (bloc.MaxHeight > 0 && (ctl.Y + ctl.H) > bloc.MaxHeight)
                                {
                                    ctl.H = bloc.MaxHeight - ctl.Y;
                                }
                            }
                            if (ctl.Type == Control.ControlType.Shape)
                            {
                                // A shape that overruns both the top and the bottom of its block
                                // is moved to Y -1. It is replaced in the block by its left and
                                // right edges as vertical lines the full block height. A block
                                // whose MaxHeight stayed 0 has no bottom to overrun.
                                if (ctl.Y < bloc.MinHeight && bloc.MaxHeight > 0 && (ctl.Y + ctl.H) > bloc.MaxHeight)
                                {
                                    ctl.Y = -1;
                                    shapeHautBasAlterne.Add(new Control(ctl.X, bloc.MinHeight, 0, bloc.MaxHeight - bloc.MinHeight, ctl.Weight, ctl.Foreground));
                                    shapeHautBasAlterne.Add(new Control(ctl.X + ctl.W, bloc.MinHeight, 0, bloc.MaxHeight - bloc.MinHeight, ctl.Weight, ctl.Foreground));
                                }
                                else
                                {
                                    // Top overrun only: the shape becomes a horizontal line at its
                                    // own bottom edge, with two vertical edges from the block top
                                    // down to it. With Y 80, H 50 and MinHeight 100, the line sits
                                    // at Y 130 and each edge runs from 100 with H 30.
                                    if (ctl.Y < bloc.MinHeight)
                                    {
                                        ctl.Y = ctl.Y + ctl.H;
                                        ctl.H = 0;
                                        ctl.Type = Control.ControlType.Line;
                                        shapeHautBasAlterne.Add(new Control(ctl.X, bloc.MinHeight, 0, ctl.Y - bloc.MinHeight, ctl.Weight, ctl.Foreground));
                                        shapeHautBasAlterne.Add(new Control(ctl.X + ctl.W, bloc.MinHeight, 0, ctl.Y - bloc.MinHeight, ctl.Weight, ctl.Foreground));
                                    }
                                    // Bottom overrun only: the shape becomes a horizontal line
                                    // along its top edge, with two vertical edges from there down
                                    // to MaxHeight. A shape already turned into a line above has H
                                    // 0 here, so this test then depends on its Y alone.
                                    if (bloc.MaxHeight > 0 && (ctl.Y + ctl.H) > bloc.MaxHeight)
                                    {
                                        ctl.H = 0;
                                        ctl.Type = Control.ControlType.Line;
                                        shapeHautBasAlterne.Add(new Control(ctl.X, ctl.Y, 0, bloc.MaxHeight - ctl.Y, ctl.Weight, ctl.Foreground));
                                        shapeHautBasAlterne.Add(new Control(ctl.X + ctl.W, ctl.Y, 0, bloc.MaxHeight - ctl.Y, ctl.Weight, ctl.Foreground));
                                    }
                                }
                            }
                            // Rich text takes the full block height when the block has a bottom,
                            // and its top is moved down to the block top if it starts above it.
                            if (ctl.Type == Control.ControlType.Rtf)
                            {
                                if (bloc.MaxHeight > 0) ctl.H = bloc.MaxHeight - bloc.MinHeight;
                                if (ctl.Y < bloc.MinHeight) ctl.Y = bloc.MinHeight;
                            }
                            // Text is moved rather than cut. With MaxHeight 200, Y 190 and H 20,
                            // the bottom 210 overruns, so Y becomes 200.
                            if (ctl.Type == Control.ControlType.Text)
                            {
                                if (ctl.Y < bloc.MinHeight) ctl.Y = bloc.MinHeight;
                                if (bloc.MaxHeight > 0 && (ctl.Y + ctl.H) > bloc.MaxHeight) ctl.Y = bloc.MaxHeight;
                            }

                        }
                        // Edge lines go into the block whose shape produced them, and the list is
                        // emptied for the next block.
                        foreach (Control c in shapeHautBasAlterne) bloc.Controls.Add(c);
                        shapeHautBasAlterne.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reports false for every control, so Read keeps every parsed line and shape.
        /// </summary>
        private bool IsContained(Control Ctl)
        {
            return false;
        }

        /// <summary>
        /// Identifier the plug-in host reads for this plug-in.
        /// </summary>
        public override string Name
        {
            get { return "rt"; }
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Returns false and does no work; loading happens only through Read.
        /// </summary>
        protected override bool DoExecute()
        {
            return false;
        }

        /// <summary>
        /// Group under which the host lists this plug-in.
        /// </summary>
        public override string Group
        {
            get { return "Editions externes"; }
        }

        /// <summary>
        /// Marks the plug-in as an output (Out) edition-type plug-in, together with Type below.
        /// </summary>
        public override PlugInMode Mode
        {
            get { return PlugInMode.Out; }
        }

        public override PlugInType Type
        {
            get { return PlugInType.Edition; }
        }

        /// <summary>
        /// Returns false for every call.
        /// </summary>
        public override bool CanUsed()
        {
            return false;
        }

        /// <summary>
        /// Holds a value only after Read has met an Edition element.
        /// </summary>
        public string Titre
        {
            get { return titre; }
        }

        public bool Paysage
        {
            get { return paysage; }
        }
    }
}
