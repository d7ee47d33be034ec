/*
 * Parser positions: inside an array or object, at a property or at a value. The enum is internal,
 * so only this library can name these states.
 */
namespace LitJson
{
 internal enum Condition
 {
  InArray,
  InObject,
  NotAProperty,
  Property,
  Value
 }
}
