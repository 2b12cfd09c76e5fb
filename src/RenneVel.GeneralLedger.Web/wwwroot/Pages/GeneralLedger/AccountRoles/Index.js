// Lists the ledger's roles with the account each maps to, and saves the mapping.
$(async function () {
    var roles = await gl.api('GET', '/account-roles');
    for (var role of roles) {
        var $select = $('<select class="form-select">').attr('data-role', role.name);
        $('#accountRolesBody').append($('<tr>').append($('<td>').text(role.name), $('<td>').append($select)));
        // CashAndBank is the parent of new cash/bank accounts, so it may be a header account.
        await gl.fillAccounts($select, role.accountId, role.name === 'CashAndBank' ? '' : undefined);
        if (role.accountId && !$select.val()) {
            var account = await gl.api('GET', '/accounts/' + role.accountId);
            $select.append($('<option>').val(account.id).text(account.code + ' ' + account.name)).val(account.id);
        }
    }
    $('#accountRolesForm').on('submit', function (e) {
        e.preventDefault();
        var input = $('#accountRolesBody select').map(function () {
            return { name: $(this).data('role'), accountId: $(this).val() || null };
        }).get();
        gl.run(gl.api('PUT', '/account-roles', input), function () { gl.message('Saved.', true); });
    });
});
