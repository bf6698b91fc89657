/*
 * Registers five bindable properties for pickers: placeholder color, border style, border width,
 * border corner radius and border color. Their values are stored on whatever BindableObject they
 * are set on and read and written through static Get/Set pairs. Each property has a change
 * callback that unboxes the old and new values and forwards them to a typed On...Changed hook.
 * Those hooks are empty here, so setting a value only stores it for later readers.
 */
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
	public class PickerProperties
	{

		/// <summary>
		/// Holds no instance state; every member is static, so values can be read and written
		/// without creating an instance.
		/// </summary>
		public PickerProperties ()
		{
		}


		////////////////////////////////////////////////////////////////////////
		// PlaceholderColorProperty
		////////////////////////////////////////////////////////////////////////

		public static BindableProperty PlaceholderColorProperty = BindableProperty.Create (
			propertyName:   "PlaceholderColor", 
			returnType: 	typeof(Color), 
			declaringType:  typeof(PickerProperties), 
			defaultValue:   Color.Default,
			defaultBindingMode:	  BindingMode.OneWay,
			validateValue:  null,
			propertyChanged: (bindable, oldValue, newValue) => {
				// The framework passes boxed objects, so they are unboxed to Color before the
				// typed hook runs; this happens after a SetValue that changes the stored value.
				OnPlaceholderColorChanged (bindable, (Color)oldValue, (Color)newValue);
			},
			propertyChanging:	    null, 	
			coerceValue:	        null, 
			defaultValueCreator:    null
		);

		/// <summary>
		/// Returns Color.Default for any object on which no placeholder color was set, because that
		/// is the registered default.
		/// </summary>
		public static Color GetPlaceholderColor (BindableObject bo)
		{
			return (Color)bo.GetValue (PlaceholderColorProperty);
		}

		public static void SetPlaceholderColor (BindableObject bo, Color value)
		{
			// Stores the value on the given object, not on this class, so each control keeps its
			// own setting and the change callback above can fire.
			bo.SetValue (PlaceholderColorProperty, value);
		}

		/// <summary>
		/// Empty hook: the new color is stored and readable through GetPlaceholderColor, but
		/// nothing else reacts to it here.
		/// </summary>
		public static void OnPlaceholderColorChanged (BindableObject bo, Color oldValue, Color newValue)
		{

		}


        // BorderStyle
        public static BindableProperty BorderStyleProperty = BindableProperty.Create(
            propertyName: "BorderStyle",
            returnType: typeof(BorderStyle),
            declaringType: typeof(PickerProperties),
            defaultValue: BorderStyle.Default,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: (bindable, oldValue, newValue) => {
                // Unboxes to the enum before calling the typed hook; the stored object must be a
                // boxed BorderStyle for this cast to succeed.
                OnBorderStyleChanged(bindable, (BorderStyle)oldValue, (BorderStyle)newValue);
            },
            propertyChanging: null,
            coerceValue: null,
            defaultValueCreator: null
        );

        /// <summary>
        /// An object with no border style set reads back BorderStyle.Default, which is 0.
        /// </summary>
        public static BorderStyle GetBorderStyle(BindableObject bo)
        {
            return (BorderStyle)bo.GetValue(BorderStyleProperty);
        }

        public static void SetBorderStyle(BindableObject bo, BorderStyle value)
        {
            bo.SetValue(BorderStyleProperty, value);
        }

        /// <summary>
        /// Empty hook, so a style change is only stored.
        /// </summary>
        public static void OnBorderStyleChanged(BindableObject bo, BorderStyle oldValue, BorderStyle newValue)
        {

        }




        // BorderWidth
        public static BindableProperty BorderWidthProperty = BindableProperty.Create(
            propertyName: "BorderWidth",
            returnType: typeof(float),
            declaringType: typeof(PickerProperties),
            defaultValue: 1f,
			defaultBindingMode:	  BindingMode.OneWay,
            validateValue: null,
            propertyChanged: (bindable, oldValue, newValue) => {
                // Unboxing needs the stored object to be exactly a float, which is why the default
                // is written 1f; a boxed int 1 would throw InvalidCastException here or in the
                // getter.
                OnBorderWidthChanged(bindable, (float)oldValue, (float)newValue);
            },
            propertyChanging: null,
            coerceValue: null,
            defaultValueCreator: null
        );

        /// <summary>
        /// Unset objects read 1, the registered default; no validation or coercion is registered,
        /// so zero or negative widths come back as they were set.
        /// </summary>
        public static float GetBorderWidth(BindableObject bo)
        {
            return (float)bo.GetValue(BorderWidthProperty);
        }

        public static void SetBorderWidth(BindableObject bo, float value)
        {
            bo.SetValue(BorderWidthProperty, value);
        }

        public static void OnBorderWidthChanged(BindableObject bo, float oldValue, float newValue)
        {

        }

        // BorderCornerRadius
        public static BindableProperty BorderCornerRadiusProperty = BindableProperty.Create(
            propertyName: "BorderCornerRadius",
            returnType: typeof(float),
            declaringType: typeof(PickerProperties),
            defaultValue: 10f,
			defaultBindingMode:	  BindingMode.OneWay,
            validateValue: null,
            propertyChanged: (bindable, oldValue, newValue) => {
                // Same float unboxing rule as the width; the default of 10f is already a float.
                OnBorderCornerRadiusChanged(bindable, (float)oldValue, (float)newValue);
            },
            propertyChanging: null,
            coerceValue: null,
            defaultValueCreator: null
        );

        /// <summary>
        /// Reads 10 when unset; like the width, any value is returned exactly as stored.
        /// </summary>
        public static float GetBorderCornerRadius(BindableObject bo)
        {
            return (float)bo.GetValue(BorderCornerRadiusProperty);
        }

        public static void SetBorderCornerRadius(BindableObject bo, float value)
        {
            bo.SetValue(BorderCornerRadiusProperty, value);
        }

        public static void OnBorderCornerRadiusChanged(BindableObject bo, float oldValue, float newValue)
        {

        }

        // BorderColor
        public static BindableProperty BorderColorProperty = BindableProperty.Create(
            propertyName: "BorderColor",
            returnType: typeof(Color),
            declaringType: typeof(PickerProperties),
            defaultValue: Color.Default,
			defaultBindingMode:	  BindingMode.OneWay,
            validateValue: null,
            propertyChanged: (bindable, oldValue, newValue) => {
                // Unboxes to Color, matching the Color.Default registered as the default.
                OnBorderColorChanged(bindable, (Color)oldValue, (Color)newValue);
            },
            propertyChanging: null,
            coerceValue: null,
            defaultValueCreator: null
        );

        /// <summary>
        /// Returns Color.Default until a border color is set on this object.
        /// </summary>
        public static Color GetBorderColor(BindableObject bo)
        {
            return (Color)bo.GetValue(BorderColorProperty);
        }

        public static void SetBorderColor(BindableObject bo, Color value)
        {
            bo.SetValue(BorderColorProperty, value);
        }

        /// <summary>
        /// Empty hook; border color changes are stored but trigger nothing further here.
        /// </summary>
        public static void OnBorderColorChanged(BindableObject bo, Color oldValue, Color newValue)
        {

        }
    }
}
