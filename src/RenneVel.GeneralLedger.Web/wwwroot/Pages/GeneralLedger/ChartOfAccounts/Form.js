// Create and edit an account through the API, then back to the chart of accounts.
$(async function () {
    var $form = $('#accountForm');
    var id = $form.data('account-id');
    var account = id ? await gl.api('GET', '/accounts/' + id) : { parentId: $form.data('parent-id') || null, isActive: true };
    await gl.fillAccounts('#ParentId', account.parentId, '');
    if (id) {
        $('#ParentId option[value="' + id + '"]').remove();
        $('#Code').val(account.code);
        $('#Name').val(account.name);
        $('#Type').val(account.type);
        $('#IsActive').prop('checked', account.isActive);
    } else if (account.parentId) {
        gl.api('GET', '/accounts/' + account.parentId).then(function (parent) { $('#Type').val(parent.type); });
    }
    $form.on('submit', function (e) {
        e.preventDefault();
        var input = {
            code: $('#Code').val(), name: $('#Name').val(), type: Number($('#Type').val()),
            parentId: $('#ParentId').val() || null, isActive: $('#IsActive').is(':checked')
        };
        gl.run(id ? gl.api('PUT', '/accounts/' + id, input) : gl.api('POST', '/accounts', input), function () {
            location.href = '/GeneralLedger/ChartOfAccounts';
        });
    });
});
