/// <summary>
/// Three result-code sets for register, retrieve-data and submit-data outcomes, each numbered
/// implicitly from 0 with GENERIC_ERROR first.
/// </summary>
public enum REGISTER_CODE
{
    GENERIC_ERROR,
    INCORRECT_PARAMETERS,
    USERNAME_OR_EMAIL_TAKEN,
    ACCOUNT_FOUND_INCORRECT_PASSWORD,
    ACCOUNT_FOUND,
    ACCOUNT_CREATED
}

public enum RETRIEVE_DATA_CODE
{
    GENERIC_ERROR,
    INCORRECT_PARAMETERS,
    ACCOUNT_NOT_FOUND,
    DATA,
    NO_DATA
}

public enum SUBMIT_DATA_CODE
{
    GENERIC_ERROR,
    INCORRECT_PARAMETERS,
    ACCOUNT_NOT_FOUND,
    SUCCESS,
    FAILURE,
    EMPTY_DATA,
    TOO_LONG_DATA
}
