// Stand-in for the phone's screen: the page shown, read as text with its elements numbered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ToolRegister.Host
{
    /// <summary>One numbered line of the screen and what the user can do with it.</summary>
    public sealed class ScreenItem
    {
        /// <summary>
        /// Renders what the phone shows as numbered lines of text and keeps, for each line, the
        /// actions a tap or typed text performs. Read first works out the visible page by
        /// descending through modals, menu pages, navigation and tab containers, and records every
        /// page it passes. A Reader then walks that page, or the top popup instead, in a fixed
        /// order: toolbar items, tabs, title view, content. Each line it adds gets the next number
        /// and an owner, the nearest tappable line around it. Views made for items-view templates
        /// are cached per items view, so repeated reads reuse them while the same item source stays
        /// set.
        /// </summary>
        public int Number { get; internal set; }
        public string Text { get; internal set; }
        public int Depth { get; internal set; }
        public Element Element { get; internal set; }

        /// <summary>What a tap does here; null when the tap goes to the element around it.</summary>
        public Action Tap { get; internal set; }

        /// <summary>Types text into the element (entry, editor, search bar, picker); null when it takes none.</summary>
        public Action<string> Type { get; internal set; }

        /// <summary>The nearest element around this one that reacts to a tap.</summary>
        public ScreenItem Owner { get; internal set; }

        public override string ToString() => Text;
    }

    /// <summary>What the phone shows at one moment.</summary>
    public sealed class Screen
    {
        /// <summary>The page the user sees (under any popup).</summary>
        public Page Page { get; internal set; }

        /// <summary>The open popup that takes the numbering, or null.</summary>
        public Page Popup { get; internal set; }

        /// <summary>Pages the platform shows now: the current page and the pages that hold it.</summary>
        public List<Page> Shown { get; } = new List<Page>();

        /// <summary>
        /// Numbered lines in order; an item's Number is always its index plus one, and the indexer
        /// relies on this.
        /// </summary>
        public List<ScreenItem> Items { get; } = new List<ScreenItem>();

        /// <summary>
        /// Every web view met during the read, whether or not it has a source.
        /// </summary>
        public List<WebView> WebViews { get; } = new List<WebView>();

        /// <summary>The lists (list views and items views) shown, for the host's scrolling.</summary>
        public List<View> Lists { get; } = new List<View>();

        /// <summary>
        /// The last flyout page passed on the way to the current page, or null when none was
        /// passed.
        /// </summary>
        public FlyoutPage Flyout { get; internal set; }

        public string Text { get; internal set; }

        /// <summary>
        /// Numbers start at 1; out-of-range numbers give null instead of throwing. With 3 items,
        /// number 3 gives Items[2], and 0 or 4 give null.
        /// </summary>
        public ScreenItem this[int number] => number >= 1 && number <= Items.Count ? Items[number - 1] : null;

        public override string ToString() => Text;

        /// <summary>How each web view's last page load went, as the host's web view load set it.</summary>
        internal static readonly ConditionalWeakTable<WebView, string> WebStatus = new ConditionalWeakTable<WebView, string>();

        /// <summary>
        /// Keyed weakly by items view, so cached template views go away together with their items
        /// view.
        /// </summary>
        static readonly ConditionalWeakTable<ItemsView, RealizedItems> realized = new ConditionalWeakTable<ItemsView, RealizedItems>();

        /// <summary>Reads what the phone shows for this app.</summary>
        public static Screen Read(Application app)
        {
            var screen = new Screen();
            var text = new StringBuilder();
            var page = CurrentPage(app, screen);
            screen.Page = page;
            var popups = PopupNavigation.Instance.PopupStack;
            // Only the topmost popup is read, and it replaces the page's own lines entirely.
            screen.Popup = popups.Count > 0 ? popups[popups.Count - 1] : null;
            if (page == null)
            {
                text.AppendLine("== (no page) ==");
            }
            else
            {
                text.AppendLine("== " + PageName(page) + " ==");
                var reader = new Reader(screen, text);
                if (screen.Popup == null)
                {
                    // The hint appears only while the menu is closed; an open menu is read as the
                    // current page instead.
                    if (screen.Flyout != null && !screen.Flyout.IsPresented)
                        text.AppendLine("   (menu available: menu)");
                    reader.ReadPage(page, false);
                }
                else
                {
                    text.AppendLine("   (covered by a popup)");
                    text.AppendLine("-- popup " + PageName(screen.Popup) + (popups.Count > 1 ? " (" + popups.Count + " open)" : "") + " --");
                    reader.ReadPage(screen.Popup, true);
                }
            }
            screen.Text = text.ToString();
            return screen;
        }

        /// <summary>
        /// The page the user sees: the main page, or the top modal page, then into the dashboard's detail (or its
        /// menu when shown), the navigation page's current page and the tabbed page's current tab.
        /// </summary>
        static Page CurrentPage(Application app, Screen screen)
        {
            var page = app?.MainPage;
            if (page == null)
                return null;
            // A modal page covers the main page, so the descent starts from the top modal when one
            // exists.
            var modals = page.Navigation.ModalStack;
            if (modals.Count > 0)
                page = modals[modals.Count - 1];
            while (true)
            {
                // Shown ends up ordered from the outermost container to the current page, which
                // ReadPage and its tab lookup depend on.
                screen.Shown.Add(page);
                switch (page)
                {
                    case FlyoutPage flyout:
                        screen.Flyout = flyout;
                        if (flyout.Flyout != null)
                            screen.Shown.Add(flyout.Flyout);
                        // With the menu open, the detail's chain is recorded first. The menu page
                        // is then removed and added again by the next pass, which moves it to the
                        // end of Shown as the current page.
                        if (flyout.IsPresented && flyout.Flyout != null)
                        {
                            AddShown(screen, flyout.Detail);
                            page = flyout.Flyout;
                            screen.Shown.Remove(page);
                        }
                        else if (flyout.Detail != null)
                        {
                            page = flyout.Detail;
                        }
                        else
                        {
                            // A closed flyout with no detail is itself the current page.
                            return page;
                        }
                        continue;
                    // A navigation or tabbed page with no current page matches no case and falls
                    // to default, so the container itself is returned.
                    case NavigationPage nav when nav.CurrentPage != null:
                        page = nav.CurrentPage;
                        continue;
                    case TabbedPage tabs when tabs.CurrentPage != null:
                        page = tabs.CurrentPage;
                        continue;
                    default:
                        return page;
                }
            }
        }

        // The detail stays shown under an open menu.
        static void AddShown(Screen screen, Page page)
        {
            // The Contains check keeps pages already recorded from being added twice. The walk
            // ends at the first page that is not a navigation or tabbed page.
            while (page != null && !screen.Shown.Contains(page))
            {
                screen.Shown.Add(page);
                page = page is NavigationPage nav ? nav.CurrentPage : page is TabbedPage tabs ? tabs.CurrentPage : null;
            }
        }

        static string PageName(Page page)
        {
            var type = page.GetType().Name;
            // A page titled "Home" of type ContentPage gives "Home (ContentPage)"; an untitled one
            // gives just "ContentPage".
            return string.IsNullOrEmpty(page.Title) ? type : Show(page.Title) + " (" + type + ")";
        }

        /// <summary>Text as the phone shows it; icon-font glyphs are written as their code.</summary>
        internal static string Show(string text)
        {
            if (text == null)
                return "";
            var sb = new StringBuilder();
            foreach (var c in text)
            {
                if (c >= '\uE000' && c <= '\uF8FF')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else if (c == '\n')
                    sb.Append("\\n");
                else if (c != '\r')
                    sb.Append(c);
            }
            return sb.ToString();
        }

        static string Quote(string text) => "\"" + Show(text) + "\"";

        /// <summary>
        /// Source remembers which source instance the cached views were made for, so a new source
        /// clears them.
        /// </summary>
        class RealizedItems
        {
            public IEnumerable Source;
            public readonly Dictionary<object, View> Views = new Dictionary<object, View>();
        }

        // Walks the visual tree of one page and numbers what it finds.
        class Reader
        {
            readonly Screen screen;
            readonly StringBuilder text;

            public Reader(Screen screen, StringBuilder text)
            {
                this.screen = screen;
                this.text = text;
            }

            /// <summary>
            /// The number is taken from the current count, so rolling back lines in ReadInside lets
            /// later lines reuse those numbers.
            /// </summary>
            ScreenItem Add(Element element, string line, int depth, ScreenItem owner, Action tap = null, Action<string> type = null)
            {
                var item = new ScreenItem
                {
                    Number = screen.Items.Count + 1,
                    Element = element,
                    Text = line,
                    Depth = depth,
                    Owner = owner,
                    Tap = tap,
                    Type = type,
                };
                screen.Items.Add(item);
                // Each depth level indents by two spaces and the number is padded to three
                // characters: number 7 at depth 1 is written as "    7. " followed by the line.
                text.Append(new string(' ', 2 * depth)).Append(item.Number.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append(". ").AppendLine(line);
                return item;
            }

            public void ReadPage(Page page, bool popup)
            {
                // Toolbar items come from every shown page, with the current page last and no page
                // twice. A popup contributes only its own toolbar. These lines always come first
                // and sit at depth 0 with no owner.
                foreach (var holder in popup ? new[] { page } : screen.Shown.Where(p => p != page).Append(page).Distinct())
                {
                    foreach (var tool in holder.ToolbarItems)
                    {
                        var t = tool;
                        // An item with no text is named by its icon; tapping activates it as the
                        // platform would.
                        Add(t, "toolbar " + Quote(string.IsNullOrEmpty(t.Text) ? ImageName(t.IconImageSource) : t.Text) + (t.IsEnabled ? "" : " (disabled)"), 0, null,
                            () => ((IMenuItemController)t).Activate());
                    }
                }
                // The last tabbed page in Shown is the innermost one around the current page;
                // popups get no tab lines.
                var tabs = popup ? null : screen.Shown.OfType<TabbedPage>().LastOrDefault();
                if (tabs != null)
                {
                    foreach (var child in tabs.Children)
                    {
                        var c = child;
                        Add(c, "tab " + Quote(c.Title) + (tabs.CurrentPage == c ? " (selected)" : ""), 0, null, () => tabs.CurrentPage = c);
                    }
                }
                var titleView = NavigationPage.GetTitleView(page);
                if (titleView != null)
                    Read(titleView, 0, null);
                if (page is ContentPage content && content.Content != null)
                    Read(content.Content, 0, null);
            }

            void Read(Element element, int depth, ScreenItem owner)
            {
                // A hidden element is skipped along with everything inside it.
                if (element is VisualElement visual && !visual.IsVisible)
                    return;
                var view = element as View;
                // Every tap gesture recognizer on the view fires on a tap, each with the view as
                // sender.
                var gestures = view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>();
                Action tapped = null;
                if (gestures.Count > 0)
                    tapped = () => { foreach (var g in gestures) g.SendTapped(view); };
                var disabled = element is VisualElement ve && !ve.IsEnabled ? " (disabled)" : "";

                // Each case below is a leaf: its line is added and its children, if any, are not
                // walked.
                switch (element)
                {
                    case Label label:
                        ReadLabel(label, depth, owner, tapped);
                        return;
                    case Entry entry:
                        // A password is shown as one bullet per character, so its length is
                        // visible but its text is not.
                        Add(entry, "entry " + Placeholder(entry.Placeholder) + (entry.IsPassword ? Quote(new string('•', entry.Text?.Length ?? 0)) + " (password)" : Quote(entry.Text)) + ReadOnly(entry) + disabled, depth, owner, tapped,
                            s => TypeInto(entry, s));
                        return;
                    case Editor editor:
                        Add(editor, "editor " + Placeholder(editor.Placeholder) + Quote(editor.Text) + ReadOnly(editor) + disabled, depth, owner, tapped, s => TypeInto(editor, s));
                        return;
                    case SearchBar search:
                        Add(search, "search " + Placeholder(search.Placeholder) + Quote(search.Text) + disabled, depth, owner, tapped, s => TypeInto(search, s));
                        return;
                    case Button button:
                        // Buttons take their own click rather than tap gestures, and IsEnabled is
                        // checked when tapped, not when read.
                        Add(button, "button " + Quote(button.Text) + disabled, depth, owner, () => { if (button.IsEnabled) button.SendClicked(); });
                        return;
                    case ImageButton imageButton:
                        Add(imageButton, "image button " + Quote(ImageName(imageButton.Source)) + disabled, depth, owner, () => { if (imageButton.IsEnabled) imageButton.SendClicked(); });
                        return;
                    case CheckBox check:
                        Add(check, (check.IsChecked ? "[x]" : "[ ]") + " check box" + disabled, depth, owner, () => { if (check.IsEnabled) check.IsChecked = !check.IsChecked; });
                        return;
                    case ActivityIndicator busy:
                        // A running indicator is listed with no action; a stopped one adds no
                        // line.
                        if (busy.IsRunning)
                            Add(busy, "(busy)", depth, owner);
                        return;
                    case WebView web:
                        screen.WebViews.Add(web);
                        // The load status is added only after the web view load has recorded one
                        // in WebStatus.
                        Add(web, "web " + Quote(WebAddress(web)) + (WebStatus.TryGetValue(web, out var status) ? " (" + status + ")" : ""), depth, owner);
                        return;
                    case Image image:
                        // An image with no tap gesture adds no line.
                        if (tapped != null)
                            Add(image, "image " + Quote(ImageName(image.Source)), depth, owner, tapped);
                        return;
                    case ListView list:
                        ReadList(list, depth, owner);
                        return;
                    case ItemsView items:
                        ReadItems(items, depth, owner);
                        return;
                }

                // Any other element is a container. If it has tap gestures it gets its own line,
                // its depth++ puts its children one level deeper, and it becomes their owner.
                var inner = owner;
                if (tapped != null)
                {
                    // image views of the image libraries carry an ImageSource Source
                    var source = element.GetType().GetProperty("Source")?.GetValue(element) as ImageSource;
                    inner = Add(element, (source != null ? "image " + Quote(ImageName(source)) : "tap area " + Quote(Summary(element))) + disabled, depth++, owner, tapped);
                }
                foreach (var child in Children(element))
                {
                    // Inside a tap area, children that offer no action are rolled back by
                    // ReadInside, since the area's line already summarises them.
                    if (tapped != null)
                        ReadInside(child, depth, inner);
                    else
                        Read(child, depth, inner);
                }
            }

            // Reads an item's or tap area's inside; plain texts are dropped again, the item's line already shows them.
            void ReadInside(Element element, int depth, ScreenItem owner)
            {
                // Both the item count and the text length are remembered so that a rollback
                // restores the items and the text together. If count is 4 and only two plain
                // labels are added, items 5 and 6 are removed and the next line is again numbered
                // 5.
                var count = screen.Items.Count;
                var length = text.Length;
                Read(element, depth, owner);
                if (screen.Items.Skip(count).All(i => i.Tap == null && i.Type == null))
                {
                    screen.Items.RemoveRange(count, screen.Items.Count - count);
                    text.Length = length;
                }
            }

            void ReadLabel(Label label, int depth, ScreenItem owner, Action tapped)
            {
                var spans = label.FormattedText?.Spans;
                // Formatted text shows as its spans joined together, and it replaces Text when
                // present.
                var shown = spans != null ? string.Concat(spans.Select(s => s.Text)) : label.Text;
                // Blank labels are skipped unless they are tappable, because a tappable blank
                // label is still something to tap.
                if (string.IsNullOrWhiteSpace(shown) && tapped == null)
                    return;
                var item = Add(label, (tapped != null ? "link " : "label ") + Quote(shown), depth, owner, tapped);
                if (spans == null)
                    return;
                foreach (var span in spans)
                {
                    var taps = span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (taps.Count > 0)
                        Add(span, "link " + Quote(span.Text), depth + 1, item, () => { foreach (var g in taps) g.SendTapped(label); });
                }
            }

            void ReadList(ListView list, int depth, ScreenItem owner)
            {
                // A list's header, rows and footer are read in that order at the list's own depth.
                var controller = (IListViewController)list;
                screen.Lists.Add(list);
                if (controller.HeaderElement != null)
                    Read(controller.HeaderElement, depth, owner);
                ITemplatedItemsList<Cell> cells = list.TemplatedItems;
                if (list.IsGroupingEnabled)
                {
                    // With grouping on, cells.Count is the number of groups. Group headers are
                    // read without a tap, which makes them "group" lines.
                    for (var g = 0; g < cells.Count; g++)
                    {
                        var group = cells.GetGroup(g);
                        if (group.HeaderContent != null)
                            ReadCell(list, group.HeaderContent, depth, owner, null);
                        for (var i = 0; i < group.Count; i++)
                        {
                            // C# for-loop variables are shared by every iteration, so the closures
                            // capture these copies; otherwise every row would tap with the final
                            // indexes.
                            int gi = g, ii = i;
                            var cell = group[i];
                            ReadCell(list, cell, depth, owner, () => controller.NotifyRowTapped(gi, ii, cell));
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var ii = i;
                        var cell = cells[i];
                        ReadCell(list, cell, depth, owner, () => controller.NotifyRowTapped(ii, cell));
                    }
                }
                if (controller.FooterElement != null)
                    Read(controller.FooterElement, depth, owner);
            }

            void ReadCell(ListView list, Cell cell, int depth, ScreenItem owner, Action tap)
            {
                // The selected mark is checked only on tappable rows, by comparing the selected
                // item with the row's binding context.
                var selected = tap != null && list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? " (selected)" : "";
                var disabled = cell.IsEnabled ? "" : " (disabled)";
                // IsEnabled is checked at tap time, so a row disabled after the read ignores the
                // tap.
                Action onTap = tap == null ? (Action)null : () => { if (cell.IsEnabled) tap(); };
                switch (cell)
                {
                    case ViewCell viewCell:
                        // The row line is named by its view's texts; ReadInside then keeps only
                        // the view's actionable parts beneath it.
                        var item = Add(cell, (tap == null ? "group " : "item ") + Quote(Summary(viewCell.View)) + selected + disabled, depth, owner, onTap);
                        if (viewCell.View != null)
                            ReadInside(viewCell.View, depth + 1, item);
                        break;
                    default:
                        // A cell without a view shows its binding context's string, or empty
                        // quotes when the context is null.
                        Add(cell, "item " + Quote(cell.BindingContext?.ToString()) + selected + disabled, depth, owner, onTap);
                        break;
                }
            }

            void ReadItems(ItemsView items, int depth, ScreenItem owner)
            {
                // The source is copied into a list once so that indexes and counts stay fixed
                // during this read. A null source counts as empty.
                var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                screen.Lists.Add(items);
                var cache = realized.GetOrCreateValue(items);
                // Compared by reference: replacing ItemsSource with another collection, even one
                // with equal contents, discards the cached views.
                if (!ReferenceEquals(cache.Source, items.ItemsSource))
                {
                    cache.Source = items.ItemsSource;
                    cache.Views.Clear();
                }
                if (source.Count == 0)
                {
                    // A view as the empty view is read like page content; any other object is
                    // shown through its string.
                    if (items.EmptyView is View emptyView)
                    {
                        // the platform's items view makes its empty view a child, so it binds to the page's data
                        if (emptyView.Parent == null)
                            items.AddLogicalChild(emptyView);
                        Read(emptyView, depth, owner);
                    }
                    else if (items.EmptyView != null)
                        Add(items, "label " + Quote(items.EmptyView.ToString()), depth, owner);
                    return;
                }
                var selectable = items as SelectableItemsView;
                var carousel = items as CarouselView;
                for (var i = 0; i < source.Count; i++)
                {
                    var data = source[i];
                    var view = Realize(items, cache, data);
                    var marks = "";
                    Action tap = null;
                    if (selectable != null && selectable.SelectionMode != SelectionMode.None)
                    {
                        // Single mode compares with SelectedItem. Multiple mode looks in
                        // SelectedItems, and a null SelectedItems counts as not selected.
                        var chosen = selectable.SelectionMode == SelectionMode.Single ? Equals(selectable.SelectedItem, data) : selectable.SelectedItems?.Contains(data) == true;
                        marks = chosen ? " (selected)" : "";
                        // In single mode a tap selects the item; in multiple mode it toggles
                        // membership in SelectedItems.
                        tap = () =>
                        {
                            if (selectable.SelectionMode == SelectionMode.Single)
                                selectable.SelectedItem = data;
                            else if (selectable.SelectedItems.Contains(data))
                                selectable.SelectedItems.Remove(data);
                            else
                                selectable.SelectedItems.Add(data);
                        };
                    }
                    if (carousel != null && carousel.Position == i)
                        marks += " (current)";
                    // When no template view is made, the line's element is the items view itself
                    // and its text is the data's string.
                    var item = Add(view ?? (Element)items, "item " + Quote(view == null ? data?.ToString() : Summary(view)) + marks, depth, owner, tap);
                    if (view != null)
                        ReadInside(view, depth + 1, tap != null ? item : owner);
                }
            }

            // The view an items view's template makes for one item, kept while the item stays in the list.
            static View Realize(ItemsView items, RealizedItems cache, object data)
            {
                // Views are cached by data object, so equal data shares one view. Null data is
                // never cached and gets a new view on every read.
                if (data != null && cache.Views.TryGetValue(data, out var kept))
                    return kept;
                var template = items.ItemTemplate;
                // A template selector is resolved for each data item, so items in the same list
                // can use different templates.
                if (template is DataTemplateSelector selector)
                    template = selector.SelectTemplate(data, items);
                if (template == null)
                    return null;
                var content = template.CreateContent();
                // The template may produce a View or a ViewCell; for a ViewCell its view is used.
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    return null;
                // Setting the binding context and parent lets bindings resolve and ties the view
                // to the items view, as the platform would.
                view.BindingContext = data;
                view.Parent = items;
                if (data != null)
                    cache.Views[data] = view;
                return view;
            }
        }

        /// <summary>
        /// Gives the children to walk. A scroll view or content view yields its single content, or
        /// an empty list.
        /// </summary>
        internal static List<Element> Children(Element element)
        {
            switch (element)
            {
                case ScrollView scroll:
                    return scroll.Content == null ? new List<Element>() : new List<Element> { scroll.Content };
                case ContentView content:
                    return content.Content == null ? new List<Element>() : new List<Element> { content.Content };
                case Grid grid:
                    // Grid children are read by row, then column, so a child at row 0, column 1
                    // comes before one at row 1, column 0.
                    return grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).Cast<Element>().ToList();
                case Layout<View> layout:
                    return layout.Children.Cast<Element>().ToList();
                default:
                    // Any other element falls back to its logical children.
                    return ((IElementController)element).LogicalChildren.ToList();
            }
        }

        // The texts shown inside an element, for naming list items and tap areas.
        static string Summary(Element element)
        {
            var parts = new List<string>();
            Collect(element, parts);
            return string.Join(" | ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        static void Collect(Element element, List<string> parts)
        {
            // Hidden parts are left out, the same way Read leaves them out.
            if (element == null || element is VisualElement v && !v.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    parts.Add(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
                    return;
                case Button button:
                    parts.Add(button.Text);
                    return;
                case Entry entry:
                    parts.Add(entry.Text);
                    return;
                // Nested lists add nothing, so a row's name never includes the rows of a list
                // inside it.
                case ItemsView _:
                case ListView _:
                    return;
            }
            foreach (var child in Children(element))
                Collect(child, parts);
        }

        /// <summary>
        /// A placeholder "Name" becomes "(Name) " before the quoted text; an empty placeholder adds
        /// nothing.
        /// </summary>
        static string Placeholder(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : "(" + Show(placeholder) + ") ";

        static string ReadOnly(InputView input) => input.IsReadOnly ? " (read-only)" : "";

        internal static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    // Font icons are named by their glyph, run through Show so icon-font
                    // characters appear as escapes.
                    return Show(font.Glyph);
                case null:
                    return "";
                default:
                    return source.GetType().Name;
            }
        }

        internal static string WebAddress(WebView web)
        {
            switch (web.Source)
            {
                case UrlWebViewSource url:
                    return url.Url;
                case HtmlWebViewSource html:
                    // Inline HTML has no address to show, so it is named "html" and its base URL
                    // is added when one is set.
                    return "html" + (string.IsNullOrEmpty(html.BaseUrl) ? "" : " at " + html.BaseUrl);
                default:
                    return "";
            }
        }

        // Focus, text, unfocus: as a user typing into the field and leaving it.
        static void TypeInto(InputView input, string value)
        {
            // Disabled or read-only fields throw, which leaves their text unchanged.
            if (!input.IsEnabled || input.IsReadOnly)
                throw new InvalidOperationException("it takes no typing");
            var controller = (IElementController)input;
            // IsFocused is read-only for page code, so it is set through the renderer path, as a
            // real focus change would set it.
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // Text is cut to MaxLength as a phone field would cut it: MaxLength 5 turns "abcdefgh"
            // into "abcde". A negative MaxLength skips the cut.
            if (input.MaxLength >= 0 && value.Length > input.MaxLength)
                value = value.Substring(0, input.MaxLength);
            input.Text = value;
            if (input is SearchBar search)
                ((ISearchBarController)search).OnSearchButtonPressed();
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }
    }
}
