/*
 * Defines Samsung integration options as int-backed enums. OperationMode and ItemType have fixed
 * values from 0 to 2, and TestResult and BuildMode have two members each.
 */
using UnityEngine;

namespace Samsung {
    public enum OperationMode : int {
        OPERATION_MODE_TEST_FAILURE = 0,
        OPERATION_MODE_PRODUCTION = 1,
        OPERATION_MODE_TEST = 2
    }
    public enum ItemType : int {
        item = 0,
        subscription = 1,
        all = 2
    }
    public enum TestResult : int {
        Success, Failure
    }
    public enum BuildMode : int {
        Development, Production
    }
}
