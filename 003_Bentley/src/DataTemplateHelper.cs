/*
 * Searches a WPF visual tree depth first for the first descendant whose runtime type is exactly
 * T_childItem, and returns null when no such descendant exists.
 */
using System.Windows;
using System.Windows.Media;

    internal class DataTemplateHelper<T_childItem> where T_childItem : DependencyObject
        {
        /*---------------------------------------------------------------------------------**//**
        * @bsimethod                                                                      @isa
        +---------------+---------------+---------------+---------------+---------------+------*/
        public static T_childItem FindVisualChild(DependencyObject obj)
            {

            if(0 < VisualTreeHelper.GetChildrenCount(obj))
                    { 
                    for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
                        {
                        DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                        // The test is on the exact type, so an element of a subclass of
                        // T_childItem is not returned but searched through like any other child. A
                        // matching child's own descendants are never visited.
                        if (child != null && child.GetType() == typeof(T_childItem))
                            {
                            T_childItem item = child as T_childItem;
                            if (item != null)
                                return item;
                            }
                        else
                            {
                            T_childItem childOfChild = FindVisualChild(child);
                            if (childOfChild != null)
                                return childOfChild;
                            }
                        }
                    }

            // Reached when obj has no visual children or when no branch holds a match.
            return null;
            }
        }
